/*
 * Default upstream power-data pusher for subclasses to extend. It keeps the CAP publisher, logger
 * and host environment passed to the constructor, and hands the publisher to subclasses through
 * Publisher.
 */
using System;
using System.Threading.Tasks;

using VelraTro.Model;
using VelraTro.Security.Model;
using VelraTro.CAP;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream
{
    public class BasePowerService : IUpstreamPowerService
    {
        private readonly ICapPublisher _capPublisher;
        private readonly ILogger _logger;
        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// Zero by default; a subclass overrides it to give its own delay value.
        /// </summary>
        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BasePowerService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BasePowerService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        /// <summary>
        /// Reports success without sending anything unless a subclass overrides it.
        /// </summary>
        public virtual Task<bool> PushRealTimeAsync(PushPowerItemRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
