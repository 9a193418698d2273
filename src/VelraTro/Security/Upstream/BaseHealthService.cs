/*
 * Supplies a concrete default IUpstreamHealthService whose real-time push ignores its input and
 * succeeds. The constructor keeps the CAP publisher, host environment and a logger for use by
 * subclasses through Publisher.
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
    public class BaseHealthService : IUpstreamHealthService
    {
        private readonly ICapPublisher _capPublisher;

        private readonly ILogger _logger;

        private readonly IWebHostEnvironment _env;

        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseHealthService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseHealthService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        /// <summary>
        /// This returns true at once, so this class alone never reports a failed push.
        /// </summary>
        public virtual Task<bool> PushRealTimeAsync(PushHealthItemRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
