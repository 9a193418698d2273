/*
 * xUnit tests that share one CAP host per test class, with TestRealNameProvider and Recorder
 * registered, and that check the real-name flow through the topics it publishes and consumes. Each
 * test makes fresh snowflake ids and filters recorded messages by them, so tests that share the
 * host do not see each other's messages. Messages arrive asynchronously, so the tests wait with
 * TestHost.Until before asserting, and one test then waits longer to catch a late duplicate.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using VelraTro.CAP;
using VelraTro.Model;
using VelraTro.Security;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;
using VelraTro.Security.Upstream;
using Xunit;

namespace VelraTro.Tests
{
    /// <summary>
    /// A class fixture: xUnit creates it once for RealNameJobTests, starts the host before the
    /// first test, and stops and disposes it after the last.
    /// </summary>
    public class CapHost : IAsyncLifetime
    {
        public WebApplication App { get; private set; }

        public async Task InitializeAsync()
        {
            App = await TestHost.StartAsync(services =>
            {
                services.AddRealNameService<TestRealNameProvider>();
                services.AddTransient<Recorder>();
            });
        }

        public async Task DisposeAsync()
        {
            await App.StopAsync();
            await App.DisposeAsync();
        }
    }

    public class RealNameJobTests : IClassFixture<CapHost>
    {
        private const string RequestResult = "UpstreamWriteRequestResult";
        private const string ExecuteResult = "UpstreamWriteExecuteResult";

        private readonly WebApplication _app;

        /// <summary>
        /// The folder under the app base directory where the tests expect bio photos to be written.
        /// </summary>
        private readonly string _bioData = Path.Combine(AppContext.BaseDirectory, "images", "employees", "bio_data");

        public RealNameJobTests(CapHost host)
        {
            _app = host.App;
        }

        private TestRealNameProvider Provider()
        {
            // Resolves the provider by name in a new scope; the cast throws if "test-realname"
            // maps to another type.
            return (TestRealNameProvider)_app.Services.CreateScope().ServiceProvider.GetRealNameService("test-realname");
        }

        private static QueryExecuteResultRequest Query(long id, string providerName)
        {
            // Builds a poll request for a successful push; FailedQueryThrowsFailException sets its
            // Code to "fail" to expect a FailException.
            return new QueryExecuteResultRequest { RequestResult = new UpstreamResult { Id = id, ProviderName = providerName, IsSuccessful = true } };
        }

        [Fact]
        public async Task PollLoopWritesOneFinalResultAfterAPendingRound()
        {
            long id = SnowflakeHelper.GetId(), unknownId = SnowflakeHelper.GetId();
            var publisher = _app.Services.GetRequiredService<DotNetCore.CAP.ICapPublisher>();
            // The unknown provider's request is sent first, and the last assert expects it to
            // yield no execution result at all.
            await publisher.PublishAsync("UpstremAsyncQueryExecuteResult", Query(unknownId, "no-such-provider"));
            await publisher.PublishAsync("UpstremAsyncQueryExecuteResult", Query(id, "test-realname"));

            await TestHost.Until(() => Recorder.Of<PushExecuteResult>(ExecuteResult, r => r.Id == id).Any());
            // The extra two seconds give a second final result time to arrive, so that
            // Assert.Single below would catch it.
            await Task.Delay(TimeSpan.FromSeconds(2));

            var final = Assert.Single(Recorder.Of<PushExecuteResult>(ExecuteResult, r => r.Id == id));
            Assert.Equal(ExecuteResultStatus.Success, final.Status);
            // A count of two means one pending query, then one final query, and no query after the
            // final answer.
            Assert.Equal(2, TestRealNameProvider.Queries[id]);
            Assert.Empty(Recorder.Of<PushExecuteResult>(ExecuteResult, r => r.Id == unknownId));
        }

        [Fact]
        public async Task FailedQueryThrowsFailException()
        {
            // Calls the subscriber directly rather than through CAP, so the exception reaches the
            // test instead of CAP's retry handling.
            var subscriber = (RealNameSubscribeService)_app.Services.CreateScope().ServiceProvider.GetRequiredService<IRealNameSubscribeService>();
            var request = Query(SnowflakeHelper.GetId(), "test-realname");
            request.RequestResult.Code = "fail";

            await Assert.ThrowsAsync<FailException>(() => subscriber.QueryExecuteResultAsync(request));
        }

        [Fact]
        public async Task RealNameBioPhotoIsStoredUnderBioDataAndReported()
        {
            var provider = Provider();
            // Three sync ids: a plain ID number, one whose ".." segments would leave the folder,
            // and a blank one.
            long stored = SnowflakeHelper.GetId(), escaped = SnowflakeHelper.GetId(), keyless = SnowflakeHelper.GetId();
            var data = new byte[] { 1, 2, 3 };

            Assert.True(await provider.PushBioDataAsync(new PushBioDataRequest { IDCard = " 3301 ", OrgId = 7, Type = 1, Data = data, SyncId = stored }, null));
            // The ".." IDCard makes the push answer false; from 7/1, three ".." steps would land
            // one folder above bio_data.
            Assert.False(await provider.PushBioDataAsync(new PushBioDataRequest { IDCard = "../../../x", OrgId = 7, Type = 1, Data = data, SyncId = escaped }, null));
            // A blank IDCard still answers true; the asserts check only its reported request
            // result, not a file.
            Assert.True(await provider.PushBioDataAsync(new PushBioDataRequest { IDCard = " ", OrgId = 7, Type = 1, Data = data, SyncId = keyless }, null));

            Assert.Equal(data, File.ReadAllBytes(Path.Combine(_bioData, "7", "1", "3301.jpg")));
            Assert.False(File.Exists(Path.Combine(_bioData, "..", "x.jpg")));
            // Waits for the keyless result only, and the stored and escaped results are then
            // expected to be recorded already.
            await TestHost.Until(() => Recorder.Of<UpstreamResult>(RequestResult, r => r.Id == keyless).Any());
            Assert.True(Recorder.Of<UpstreamResult>(RequestResult, r => r.Id == stored).Single().IsSuccessful);
            // A refused push still reports a request result, with IsSuccessful false.
            Assert.False(Recorder.Of<UpstreamResult>(RequestResult, r => r.Id == escaped).Single().IsSuccessful);
            Assert.True(Recorder.Of<UpstreamResult>(RequestResult, r => r.Id == keyless).Single().IsSuccessful);
        }

        [Fact]
        public async Task AttendanceBioPhotoIsStoredUnderBioData()
        {
            // ActivatorUtilities builds a provider that is not registered, filling its constructor
            // parameters from the app's services.
            var provider = ActivatorUtilities.CreateInstance<TestAttendanceProvider>(_app.Services);
            var data = new byte[] { 4, 5 };

            Assert.True(await provider.PushBioDataAsync(new PushBioDataRequest { Pin = 0, IDCard = " 3301 ", OrgId = 8, Type = 2, Data = data }, null));
            // From 8/2, "../../x" would land in bio_data itself, so x.jpg must not appear there.
            Assert.False(await provider.PushBioDataAsync(new PushBioDataRequest { IDCard = "../../x", OrgId = 8, Type = 2, Data = data }, null));
            // A missing IDCard still answers true, as a blank one does for real-name pushes.
            Assert.True(await provider.PushBioDataAsync(new PushBioDataRequest { OrgId = 8, Type = 2, Data = data }, null));

            Assert.Equal(data, File.ReadAllBytes(Path.Combine(_bioData, "8", "2", "3301.jpg")));
            Assert.False(File.Exists(Path.Combine(_bioData, "x.jpg")));
        }

        [Fact]
        public async Task SyncWriteResultReportsRequestThenExecutionResult()
        {
            var provider = Provider();
            var done = new SyncItem { SyncId = SnowflakeHelper.GetId(), ItemType = 3, Id = 11, ProviderName = "test-realname", OutId = "out-11" };
            var failed = new SyncItem { SyncId = SnowflakeHelper.GetId(), ItemType = 3, Id = 12, ProviderName = "test-realname" };

            // Taken before the writes, so each execution result can be checked to arrive at least
            // 0.9 seconds later.
            var start = DateTime.UtcNow;
            await provider.SyncWrite(new UpstreamResult { Code = "0", IsSuccessful = true }, done);
            await provider.SyncWrite(new UpstreamResult { Code = "1", IsSuccessful = false }, failed);

            // Waits for failed's result only, and done's is then expected to be recorded already.
            await TestHost.Until(() => Recorder.Of<PushExecuteResult>(ExecuteResult, r => r.Id == failed.SyncId).Any());
            foreach (var (item, status) in new[] { (done, ExecuteResultStatus.Success), (failed, ExecuteResultStatus.Failure) })
            {
                var request = Recorder.Of<UpstreamResult>(RequestResult, r => r.Id == item.SyncId).Single();
                var execution = Recorder.Of<PushExecuteResult>(ExecuteResult, r => r.Id == item.SyncId).Single();
                // SyncLogId must be nonzero and the same in both results, which links a request to
                // its execution.
                Assert.NotEqual(0, request.SyncLogId);
                Assert.Equal(request.SyncLogId, execution.SyncLogId);
                Assert.Equal(status, execution.Status);
                // failed has no OutId, so its ItemOutId must be null too.
                Assert.Equal(item.OutId, execution.ItemOutId);
                // Each execution result must come at least 0.9 seconds after start, later than its
                // request result would need to.
                Assert.True(Recorder.At(execution) - start >= TimeSpan.FromSeconds(0.9));
            }
        }

        [Fact]
        public async Task LaborRoutesCarryTheirPayloads()
        {
            var provider = Provider();
            long id = SnowflakeHelper.GetId();

            // The asserts expect a call without an ID number to send the bare id, and a call with
            // one to send a KeyValue on the ByIDNum route.
            await provider.Worker(id);
            await provider.Worker(id, "W-ID");
            // The manager calls use id + 1 so that their payloads are told apart from the
            // workers'.
            await provider.Manager(id + 1);
            await provider.Manager(id + 1, "M-ID");

            long[] Workers() => Recorder.Of<long>("Labor.PushWorker", v => v == id);
            long[] Managers() => Recorder.Of<long>("Labor.PusManager", v => v == id + 1);
            KeyValue<long, string>[] WorkersByIdNum() => Recorder.Of<KeyValue<long, string>>("Labor.PushWorkerByIDNum", k => k.Key == id);
            KeyValue<long, string>[] ManagersByIdNum() => Recorder.Of<KeyValue<long, string>>("Labor.PusManagerByIDNum", k => k.Key == id + 1);
            // Waits until all four routes have delivered, then checks that each delivered exactly
            // once.
            await TestHost.Until(() => Workers().Any() && Managers().Any() && WorkersByIdNum().Any() && ManagersByIdNum().Any());
            Assert.Single(Workers());
            Assert.Single(Managers());
            Assert.Equal("W-ID", WorkersByIdNum().Single().Value);
            Assert.Equal("M-ID", ManagersByIdNum().Single().Value);
        }
    }
}
