/*
 * Real-name provider named "demo" that reuses the base query but reports pending on the first poll
 * of each request id, so the poll loop has to query again. A static map shared by all instances
 * counts the polls per id.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using VelraTro.CAP;
using VelraTro.Security;
using VelraTro.Security.Model;
using VelraTro.Security.Upstream;

namespace Example
{
    /// <summary>
    /// A real-name provider whose platform answers "pending" to the first poll of a request.
    /// </summary>
    [Provider("demo")]
    public class DemoProvider : BaseRealNameService
    {
        private static readonly ConcurrentDictionary<long, int> Polls = new ConcurrentDictionary<long, int>();

        public DemoProvider(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
            : base(capPublisher, env, loggerFactory)
        {
        }

        public override TimeSpan Delay => TimeSpan.FromSeconds(1);

        public override async Task<PushExecuteResult> QueryExecuteResultAsync(QueryExecuteResultRequest request)
        {
            var result = await base.QueryExecuteResultAsync(request);
            // AddOrUpdate returns 1 only when the id was absent: the first poll of an id gives
            // Pendding, and the second gives 2 and keeps the base status.
            if (Polls.AddOrUpdate(request.RequestResult.Id, 1, (_, n) => n + 1) == 1) result.Status = ExecuteResultStatus.Pendding;
            Console.WriteLine($"poll {request.RequestResult.Id}: {result.Status}");
            return result;
        }
    }
}
