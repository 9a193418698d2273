/*
 * Default upstream wire-rope pusher for subclasses to extend. It keeps the CAP publisher, logger
 * and host environment from the constructor and exposes the publisher through Publisher.
 */
using System;
using System.Threading.Tasks;

using VelraTro.CAP;
using VelraTro.Security.Model;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream
{
    public class BaseWireRopeService : IUpstreamWireRopeService
    {
        private readonly ICapPublisher _capPublisher;
        private readonly ILogger _logger;
        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// Zero by default; a subclass overrides it to give its own delay.
        /// </summary>
        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseWireRopeService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseWireRopeService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        /// <summary>
        /// Reports success without sending unless a subclass overrides it.
        /// </summary>
        public virtual Task<bool> PushRealTimeAsync(PushWireRopeItemRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
