/*
 * Supplies a concrete default IUpstreamElectricmeterService that accepts every real-time meter
 * push and returns true without acting on it. Subclasses override the virtual members, and the CAP
 * publisher is exposed to them through Publisher.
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
    public class BaseElectricmeterService : IUpstreamElectricmeterService
    {
        private readonly ICapPublisher _capPublisher;

        private readonly ILogger _logger;

        private readonly IWebHostEnvironment _env;

        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseElectricmeterService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseElectricmeterService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        /// <summary>
        /// This completes at once with true, whatever item and auth are passed in.
        /// </summary>
        public virtual Task<bool> PushRealTimeAsync(PushElectricmeterItemRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
