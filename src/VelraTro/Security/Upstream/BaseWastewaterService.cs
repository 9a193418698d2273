/*
 * Abstract base for wastewater pushers: it keeps the CAP publisher, logger and host environment
 * from the constructor and lends the publisher to subclasses, which must supply the realtime push.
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
    public abstract class BaseWastewaterService : IUpstreamWastewaterService
    {
        private readonly ICapPublisher _capPublisher;
        private readonly ILogger _logger;
        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// Has no default body, so every concrete subclass decides what a push does and what it
        /// returns.
        /// </summary>
        public abstract Task<bool> PushRealTimeAsync(PushWastewaterItemRequest item, AuthInfo auth);

        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseWastewaterService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseWastewaterService>();
        }

        protected ICapPublisher Publisher => _capPublisher;
    }
}
