// Uses the library as a caller's app does: pushes one bio photo through a real-name provider found
// by name, then starts the poll loop for its execution result and waits for the final answer.
using System;
using System.IO;
using System.Threading.Tasks;

using Example;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Stubs;
using VelraTro;
using VelraTro.CAP;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- PHOTO ID_NUMBER");
    // Exit code 2 marks a usage error, because both the photo path and the ID number are required.
    return 2;
}

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
// Port 0 lets the OS pick any free local port.
builder.WebHost.UseUrls("http://127.0.0.1:0");
builder.Services.AddCap(options =>
{
    options.UsePostgreSql(builder.Configuration.GetConnectionString("Cap"));
    options.UseInMemoryBroker();
});
builder.Services.AddSingleton<VelraTro.CAP.ICapPublisher, CapPublisher>();
builder.Services.AddRealNameService<DemoProvider>();
builder.Services.AddTransient<ResultPrinter>();

await using var app = builder.Build();
await app.StartAsync();
// Waits until CAP's consumer has subscribed the poll topic, because a message sent to a topic with
// no subscriber is delivered to no client and so is lost.
var broker = app.Services.GetRequiredService<InMemoryBroker>();
while (!broker.HasSubscriber("UpstremAsyncQueryExecuteResult")) await Task.Delay(50);

// A snowflake id names this run's push, so ResultPrinter can pick this push's results out from any
// others.
ResultPrinter.SyncId = SnowflakeHelper.GetId();
using (var scope = app.Services.CreateScope())
{
    var provider = scope.ServiceProvider.GetRealNameService("demo");
    var request = new PushBioDataRequest { IDCard = args[1], OrgId = 1, Type = 1, Data = File.ReadAllBytes(args[0]), SyncId = ResultPrinter.SyncId };
    Console.WriteLine($"push result {ResultPrinter.SyncId}: {await provider.PushBioDataAsync(request, new AuthInfo())}");
}

// The poll request reuses the sync id as its result id, which is the id that both ResultPrinter
// and DemoProvider key on.
var query = new QueryExecuteResultRequest { RequestResult = new UpstreamResult { Id = ResultPrinter.SyncId, ProviderName = "demo", IsSuccessful = true } };
await app.Services.GetRequiredService<DotNetCore.CAP.ICapPublisher>().PublishAsync("UpstremAsyncQueryExecuteResult", query);
// WaitAsync throws a TimeoutException if no final execution result arrives within 30 seconds.
await ResultPrinter.Final.Task.WaitAsync(TimeSpan.FromSeconds(30));
await app.StopAsync();
return 0;
