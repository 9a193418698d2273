/*
 * Supplies test doubles for the security services, each built by passing its constructor arguments
 * to a base service. The real-name provider returns polled results that move from pending to
 * success, and it exposes the base class's protected sync and publish helpers. The attendance
 * provider is built from only an environment and a logger, and a settable ISyncItem can be passed
 * into the sync helper.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using VelraTro.Security;
using VelraTro.Security.Model;
using VelraTro.Security.Upstream;

namespace VelraTro.Tests
{
    /// <summary>
    /// A provider that answers Pendding to the first poll of a request and Success to the next, or
    /// a failed query for a request whose Code is "fail"; its wrappers reach the protected helpers.
    /// </summary>
    [Provider("test-realname")]
    public class TestRealNameProvider : BaseRealNameService
    {
        /// <summary>
        /// Static, so poll counts are shared by every instance and keep growing across tests. It is
        /// keyed by the request result's Id and holds how many times that Id has been queried.
        /// </summary>
        public static readonly ConcurrentDictionary<long, int> Queries = new ConcurrentDictionary<long, int>();

        public TestRealNameProvider(CAP.ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
            : base(capPublisher, env, loggerFactory)
        {
        }

        /// <summary>
        /// Sets the base class's Delay to one second.
        /// </summary>
        public override TimeSpan Delay => TimeSpan.FromSeconds(1);

        public override Task<PushExecuteResult> QueryExecuteResultAsync(QueryExecuteResultRequest request)
        {
            // AddOrUpdate stores 1 on the first poll of an Id and adds one on each later poll. For
            // Id 7, the first call returns Pendding and the second and any later calls return
            // Success.
            int round = Queries.AddOrUpdate(request.RequestResult.Id, 1, (_, n) => n + 1);
            // IsSuccessful is false only when Code equals "fail" exactly, with case counting, and
            // this does not depend on the round.
            return Task.FromResult(new PushExecuteResult
            {
                Id = request.RequestResult.Id,
                IsSuccessful = request.RequestResult.Code != "fail",
                Status = round == 1 ? ExecuteResultStatus.Pendding : ExecuteResultStatus.Success
            });
        }

        public Task SyncWrite(UpstreamResult result, ISyncItem item) => SyncWriteResult(result, item);

        /// <summary>
        /// Worker and Manager each come in two overloads. One takes a project personnel Id, and the
        /// other takes a project Id with idNum.
        /// </summary>
        public Task Worker(long projectPersonnelId) => PublishWorkerAsync(projectPersonnelId);

        public Task Worker(long projectId, string idNum) => PublishWorkerAsync(projectId, idNum);

        public Task Manager(long projectPersonnelId) => PublishManagerAsync(projectPersonnelId);

        public Task Manager(long projectId, string idNum) => PublishManagerAsync(projectId, idNum);
    }

    /// <summary>
    /// Unlike the real-name provider, it has no Provider attribute and takes no CAP publisher.
    /// </summary>
    public class TestAttendanceProvider : BaseAttendanceService
    {
        public TestAttendanceProvider(IWebHostEnvironment env, ILogger<BaseAttendanceService> logger) : base(env, logger)
        {
        }
    }

    public class SyncItem : ISyncItem
    {
        public long SyncId { get; set; }

        public int ItemType { get; set; }

        public long Id { get; set; }

        public string ProviderName { get; set; }

        public string OutId { get; set; }
    }
}
