/*
 * Supplies a concrete default IUpstreamEnvironmentService whose real-time push does nothing and
 * reports success. It holds the CAP publisher, host environment and a logger for subclasses that
 * override PushRealTimeAsync or Delay.
 */
using System;
using System.Threading.Tasks;
using VelraTro.CAP;
using VelraTro.Model;
using VelraTro.Security.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream
{
    public class BaseEnvironmentService : IUpstreamEnvironmentService
    {
        private readonly ICapPublisher _capPublisher;

        private readonly ILogger _logger;

        private readonly IWebHostEnvironment _env;

        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseEnvironmentService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseEnvironmentService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        /// <summary>
        /// The task is already completed when it is returned, so awaiting it never yields.
        /// </summary>
        public virtual Task<bool> PushRealTimeAsync(PushEnvironmentItemRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
