/*
 * Supplies a concrete default IUpstreamFuelCnsmService that accepts every real-time push and
 * returns true. Subclasses override the virtual members and reach the CAP publisher through the
 * protected Publisher property.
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
    public class BaseFuelCnsmService : IUpstreamFuelCnsmService
    {
        private readonly ICapPublisher _capPublisher;

        private readonly ILogger _logger;

        private readonly IWebHostEnvironment _env;

        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseFuelCnsmService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseFuelCnsmService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        /// <summary>
        /// Neither argument is read, and the result is always a completed true.
        /// </summary>
        public virtual Task<bool> PushRealTimeAsync(PushFuelCnsmItemRequest item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }
    }
}
