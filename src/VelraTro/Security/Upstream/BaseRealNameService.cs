/*
 * Base for real-name upstream providers: most push methods succeed without doing work until a
 * provider overrides them, while bio data is written to disk under the content root. Outcomes
 * travel as CAP messages: request results go to "UpstreamWriteRequestResult" and execution results
 * to "UpstreamWriteExecuteResult". Result polling loops through "UpstremAsyncQueryExecuteResult",
 * which RealNameSubscribeService consumes and re-publishes while the status stays pending. Labor
 * worker and manager pushes are requested by publishing to Labor targets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;

using VelraTro.CAP;
using VelraTro.CAP.Models;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;
using VelraTro.Model;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;

namespace VelraTro.Security.Upstream
{
    public abstract class BaseRealNameService : IUpstreamRealNameService
    {
        private readonly ICapPublisher _capPublisher;
        private readonly ILogger _logger;
        private readonly IWebHostEnvironment _env;

        /// <summary>
        /// Polling interval for AsyncQueryExecuteResult: TimeSpan.Zero publishes the next query at
        /// once, and any other value is passed as the delay argument.
        /// </summary>
        public virtual TimeSpan Delay { get; } = TimeSpan.Zero;

        public BaseRealNameService(ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory)
        {
            _env = env;
            _capPublisher = capPublisher;
            _logger = loggerFactory.CreateLogger<BaseRealNameService>();
        }

        protected ICapPublisher Publisher => _capPublisher;

        public virtual Task<bool> BindDeviceAsync(BindDeviceRequest request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns a completed task holding null, so callers must handle null until a provider
        /// overrides this.
        /// </summary>
        public virtual Task<PagedList<Personnel>> GetAllUsersAsync(string deviceSn, int page, AuthInfo auth)
        {
            return Task.FromResult<PagedList<Personnel>>(null);
        }

        public virtual Task<EmployeeChanges> GetUsersAsync(string deviceSn, DateTime lastModifyTime, AuthInfo auth)
        {
            return Task.FromResult<EmployeeChanges>(null);
        }

        public virtual Task<bool> PushAttendAsync(AttendanceItem item, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        public virtual Task<bool> PushPersonnelAsync(IEnumerable<PushPersonnelRequest> request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Saves the image bytes as a JPEG named after the person, then publishes the outcome keyed
        /// by SyncId on every branch.
        /// </summary>
        public virtual async Task<bool> PushBioDataAsync(PushBioDataRequest request, AuthInfo auth)
        {
            bool result = false;
            // Takes the first usable identifier: Pin if positive, else trimmed IDCard, else CardId
            // if positive, else empty; e.g. Pin 0 with IDCard " A12 " gives "A12".
            string personCode = request.Pin > 0 ? request.Pin.ToString() : request.IDCard.HasVal() ? request.IDCard.Trim() : request.CardId > 0 ? request.CardId.ToString() : string.Empty;
            if (personCode.HasVal())
            {
                string baseDir = Path.GetFullPath(Path.Combine(_env.ContentRootPath, "images", "employees", "bio_data"));
                // With content root /app, OrgId 7 and Pin 1024 this resolves to
                // /app/images/employees/bio_data/7/<Type>/1024.jpg.
                string path = Path.GetFullPath(Path.Combine(baseDir, request.OrgId.ToString(), request.Type.ToString(), $"{personCode}.jpg"));

                // Writes only when the resolved file lies inside baseDir; the appended separator
                // stops a sibling such as bio_data2 from matching, and a rejected path leaves
                // result false.
                if (path.StartsWith(baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    FileInfo file = new FileInfo(path);
                    _logger.LogError($"BioPath:{file.FullName}");
                    // Creates the org and type folders on first use, so the write does not fail on
                    // a missing directory.
                    if (!file.Directory.Exists) file.Directory.Create();
                    // Overwrites any earlier image for the same person code.
                    await File.WriteAllBytesAsync(file.FullName, request.Data);
                    result = true;
                }
            }
            else
            {
                // A request with no identifier has nothing to store and is reported as successful.
                result = true;
            }

            await WriteRequestResultAsync(new UpstreamResult()
            {
                Id = request.SyncId,
                IsSuccessful = result
            });

            return result;
        }

        public virtual Task<bool> PushProjectAsync(IEnumerable<PushProjectRequest> request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        public virtual Task<bool> PushSalaryAsync(IEnumerable<PushSalaryRequest> request, AuthInfo auth)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Default for providers without result polling: copies the identifiers from the stored
        /// request result and marks it a success with no out id, so the subscriber writes it
        /// instead of polling again.
        /// </summary>
        public virtual Task<PushExecuteResult> QueryExecuteResultAsync(QueryExecuteResultRequest request)
        {
            return Task.FromResult(new PushExecuteResult
            {
                Id = request.RequestResult.Id,
                SyncLogId = request.RequestResult.SyncLogId,
                ItemId = request.RequestResult.ItemId,
                ItemOutId = string.Empty,
                ItemType = request.RequestResult.ItemType,
                ProviderName = request.RequestResult.ProviderName,
                Code = "0",
                Message = "执行成功",
                IsSuccessful = true,
                Status = ExecuteResultStatus.Success
            });
        }

        /// <summary>
        /// Reports one sync attempt in two messages that share a single fresh Snowflake id, so they
        /// can be matched by SyncLogId.
        /// </summary>
        protected async Task SyncWriteResult(UpstreamResult result, ISyncItem item)
        {
            long syncLogId = SnowflakeHelper.GetId();
            await WriteRequestResultAsync(new UpstreamResult
            {
                Id = item.SyncId,
                SyncLogId = syncLogId,
                ItemType = item.ItemType,
                ItemId = item.Id,
                ProviderName = item.ProviderName,
                Code = result.Code,
                Message = result.Message,
                RequestSerialNo = string.Empty,
                IsSuccessful = result.IsSuccessful
            });

            // Adds the item's OutId and a status derived from IsSuccessful, and passes a
            // one-second TimeSpan in the slot where AsyncQueryExecuteResult passes Delay.
            await _capPublisher.PublishAsync("UpstreamWriteExecuteResult", new PushExecuteResult
            {
                Id = item.SyncId,
                SyncLogId = syncLogId,
                ItemType = item.ItemType,
                ItemId = item.Id,
                ItemOutId = item.OutId,
                ProviderName = item.ProviderName,
                Code = result.Code,
                Message = result.Message,
                Status = result.IsSuccessful ? ExecuteResultStatus.Success : ExecuteResultStatus.Failure,
                IsSuccessful = result.IsSuccessful
            }, TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Queues another poll only when the request and its request result exist and that result
        /// succeeded; otherwise it returns a completed task and polling stops.
        /// </summary>
        public Task AsyncQueryExecuteResult(QueryExecuteResultRequest request)
        {
            if (request.HasVal() && request.RequestResult.HasVal() && request.RequestResult.IsSuccessful)
            {
                // Must match the CapSubscribe name on
                // RealNameSubscribeService.QueryExecuteResultAsync exactly, spelling included, or
                // no handler receives the poll.
                string routerKey = "UpstremAsyncQueryExecuteResult";

                return Delay.Equals(TimeSpan.Zero) ? _capPublisher.PublishAsync(routerKey, request) : _capPublisher.PublishAsync(routerKey, request, Delay);
            }

            return Task.CompletedTask;
        }

        public Task WriteExecuteResultAsync(PushExecuteResult item)
        {
            return _capPublisher.PublishAsync("UpstreamWriteExecuteResult", item);
        }

        protected Task WriteRequestResultAsync(UpstreamResult result)
        {
            return _capPublisher.PublishAsync("UpstreamWriteRequestResult", result);
        }

        /// <summary>
        /// Asks the Labor "PushWorker" target to push one worker by project-personnel id; the
        /// overload below names the worker by project id and IDNum instead.
        /// </summary>
        protected Task PublishWorkerAsync(long projectPersonnelId)
        {
            return _capPublisher.PublishAsync(Target.Create("Labor", "PushWorker"), projectPersonnelId);
        }

        protected Task PublishWorkerAsync(long projectId, string idNum)
        {
            return _capPublisher.PublishAsync(Target.Create("Labor", "PushWorkerByIDNum"), new KeyValue<long, string> { Key = projectId, Value = idNum });
        }


        protected Task PublishManagerAsync(long projectPersonnelId)
        {
            return _capPublisher.PublishAsync(Target.Create("Labor", "PusManager"), projectPersonnelId);
        }

        protected Task PublishManagerAsync(long projectId, string idNum)
        {
            return _capPublisher.PublishAsync(Target.Create("Labor", "PusManagerByIDNum"), new KeyValue<long, string> { Key = projectId, Value = idNum });
        }
    }
}
