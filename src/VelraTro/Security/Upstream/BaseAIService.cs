/*
 * Provides a default IUpstreamAIService that stores its constructor dependencies and reports every
 * real-time push as succeeding without sending anything. Subclasses override the virtual members
 * and reach the CAP publisher through Publisher.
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
    public class BaseAIService : IUpstreamAIService
    {
        private readonly ICapPublisher _capPublisher;

        private readonly ILogger _logger;

        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// The default is zero. A subclass overrides this to report a different delay, and this
        /// class never reads it.
        /// </summary>
        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseAIService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseAIService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        /// <summary>
        /// This returns a completed task holding true and ignores both arguments.
        /// </summary>
        public virtual Task<bool> PushRealTimeAsync(PushAIItemRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
