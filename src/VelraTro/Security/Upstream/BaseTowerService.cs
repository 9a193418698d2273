/*
 * Default upstream tower pusher: it keeps the constructor's CAP publisher, logger and host
 * environment, and shares the publisher with subclasses. Both realtime and work pushes report
 * success without sending until a subclass overrides them.
 */
using System;
using System.Threading.Tasks;

using VelraTro.CAP;
using VelraTro.Security.Model;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream
{
    public abstract class BaseTowerService : IUpstreamTowerService
    {
        private readonly ICapPublisher _capPublisher;
        private readonly ILogger _logger;
        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// Zero by default; subclasses override it to supply their own delay.
        /// </summary>
        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseTowerService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseTowerService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        public virtual Task<bool> PushRealtimeAsync(PushTowerItemRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Reports success for a work push without sending anything.
        /// </summary>
        public virtual Task<bool> PushWorkAsync(PushTowerWorkRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
