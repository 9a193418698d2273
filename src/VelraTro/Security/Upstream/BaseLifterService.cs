/*
 * Defines an abstract IUpstreamLifterService base whose real-time and work pushes both succeed
 * without doing anything. Because the class is abstract, only a subclass can be instantiated, and
 * that subclass overrides the pushes and uses Publisher to reach the CAP publisher.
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
    public abstract class BaseLifterService : IUpstreamLifterService
    {
        private readonly ICapPublisher _capPublisher;

        private readonly ILogger _logger;

        private readonly IWebHostEnvironment _env;

        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseLifterService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseLifterService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        /// <summary>
        /// This is the real-time counterpart of PushWorkAsync. Both accept any request and return a
        /// completed true.
        /// </summary>
        public virtual Task<bool> PushRealtimeAsync(PushLiferItemRequest request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Work records are accepted and discarded here. A subclass must override this to forward
        /// them anywhere.
        /// </summary>
        public virtual Task<bool> PushWorkAsync(PushLiferWorkRequest request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
