/*
 * Builds and starts a web host wired with CAP on PostgreSQL, the in-memory broker, the library's
 * publisher and the caller's own registrations, and records what subscribers receive. StartAsync
 * builds through Build, starts the host and polls with Until until the broker reports a
 * subscriber. Recorder appends each delivered message to one static queue that tests read by name,
 * type and predicate. Test parallelization is turned off for the assembly, so tests run one at a
 * time against that shared queue.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using DotNetCore.CAP;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Stubs;
using VelraTro.CAP;
using VelraTro.Model;
using VelraTro.Security.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelraTro.Tests
{
    /// <summary>
    /// Builds the host as a caller's app does: CAP on PostgreSQL with the in-memory broker, and the
    /// library's publisher.
    /// </summary>
    public static class TestHost
    {
        // One CAP schema a test run, so that messages of earlier runs never reach this one.
        private static readonly string Schema = $"cap_test_{DateTime.UtcNow:yyyyMMddHHmmssfff}";

        public static WebApplication Build(Action<IServiceCollection> register)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            // Port 0 lets the operating system pick a free port, so the host does not need a fixed
            // port.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Services.AddCap(options =>
            {
                options.UsePostgreSql(pg =>
                {
                    // Read from the host's configuration; the content root set above decides where
                    // configuration files are looked for.
                    pg.ConnectionString = builder.Configuration.GetConnectionString("Cap");
                    pg.Schema = Schema;
                });
                options.UseInMemoryBroker();
            });
            builder.Services.AddSingleton<VelraTro.CAP.ICapPublisher, CapPublisher>();
            // Runs after the defaults, so a caller's later registration of the same service type
            // is the one resolved when a single instance is requested.
            register(builder.Services);
            return builder.Build();
        }

        /// <summary>
        /// Starts the host and waits until CAP's consumers have subscribed, so that what is
        /// published next is delivered at once.
        /// </summary>
        public static async Task<WebApplication> StartAsync(Action<IServiceCollection> register)
        {
            var app = Build(register);
            await app.StartAsync();
            var broker = app.Services.GetRequiredService<InMemoryBroker>();
            // HasSubscriber turns true once any consumer client lists this name among its topics.
            await Until(() => broker.HasSubscriber("UpstremAsyncQueryExecuteResult"));
            return app;
        }

        /// <summary>
        /// Polls every 50 ms and checks done before the timeout, so a condition already true
        /// returns at once; the default of 20 seconds allows about 400 polls before
        /// TimeoutException.
        /// </summary>
        public static async Task Until(Func<bool> done, int seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > seconds) throw new TimeoutException();
                await Task.Delay(50);
            }
        }
    }

    /// <summary>
    /// Records what the library publishes, as the services behind those routes would receive it.
    /// </summary>
    public class Recorder : ICapSubscribe
    {
        public static readonly ConcurrentQueue<(string Name, object Body, DateTime At)> Received = new ConcurrentQueue<(string, object, DateTime)>();

        public static T[] Of<T>(string name, Func<T, bool> match)
        {
            // OfType drops bodies of any other type without error, so a wrong T yields an empty
            // array.
            return Received.Where(r => r.Name == name).Select(r => r.Body).OfType<T>().Where(match).ToArray();
        }

        public static DateTime At(object body)
        {
            // Compares object references, so pass the very instance returned by Of; a freshly
            // boxed long of equal value matches nothing and First throws.
            return Received.First(r => r.Body == body).At;
        }

        private static void Add(string name, object body)
        {
            Received.Enqueue((name, body, DateTime.UtcNow));
        }

        [CapSubscribe("UpstreamWriteRequestResult")]
        public void RequestResult(UpstreamResult result) => Add("UpstreamWriteRequestResult", result);

        [CapSubscribe("UpstreamWriteExecuteResult")]
        public void ExecuteResult(PushExecuteResult result) => Add("UpstreamWriteExecuteResult", result);

        [CapSubscribe("Labor.PushWorker")]
        public void Worker(long id) => Add("Labor.PushWorker", id);

        [CapSubscribe("Labor.PushWorkerByIDNum")]
        public void WorkerByIdNum(KeyValue<long, string> key) => Add("Labor.PushWorkerByIDNum", key);

        [CapSubscribe("Labor.PusManager")]
        public void Manager(long id) => Add("Labor.PusManager", id);

        [CapSubscribe("Labor.PusManagerByIDNum")]
        public void ManagerByIdNum(KeyValue<long, string> key) => Add("Labor.PusManagerByIDNum", key);
    }
}
