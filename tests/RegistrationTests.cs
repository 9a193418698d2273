/*
 * Checks that provider classes added through the Add...Service extensions come back from the
 * matching Get...Service lookups by the name in their Provider attribute, with the name's case
 * ignored. Each stub derives from a base service and passes the same three constructor arguments
 * through. Only WastewaterA overrides a method, and its false result contrasts with HealthA, which
 * keeps the base behaviour that the test expects to return true. The second test checks that
 * registering a type under the wrong service interface throws. It also checks that two lifters
 * registered together can both be reached by name, while a plain interface resolve gives the first
 * one.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using VelraTro.Security;
using VelraTro.Security.Model;
using VelraTro.Security.Upstream;
using Xunit;

namespace VelraTro.Tests
{
    /// <summary>
    /// The lookup key is the attribute's name, not the class name, and the test asks for it in
    /// lower case as "wastewater-a".
    /// </summary>
    [Provider("Wastewater-A")]
    public class WastewaterA : BaseWastewaterService
    {
        public WastewaterA(CAP.ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
        }

        public override Task<bool> PushRealTimeAsync(PushWastewaterItemRequest item, AuthInfo auth) => Task.FromResult(false);
    }

    [Provider("Health-A")]
    public class HealthA : BaseHealthService
    {
        public HealthA(CAP.ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
        }
    }

    [Provider("Fuel-A")]
    public class FuelA : BaseFuelCnsmService
    {
        public FuelA(CAP.ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
        }
    }

    [Provider("ScrewNut-A")]
    public class ScrewNutA : IUpstreamScrewNutService
    {
    }

    [Provider("Tower-A")]
    public class TowerA : BaseTowerService
    {
        public TowerA(CAP.ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
        }
    }

    /// <summary>
    /// Has no Provider attribute, so it is registered but the test expects it never to be found,
    /// not even by its class name.
    /// </summary>
    public class UnnamedTower : BaseTowerService
    {
        public UnnamedTower(CAP.ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
        }
    }

    [Provider("Lifter-One")]
    public class LifterOne : BaseLifterService
    {
        public LifterOne(CAP.ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
        }
    }

    [Provider("Lifter-Two")]
    public class LifterTwo : BaseLifterService
    {
        public LifterTwo(CAP.ICapPublisher capPublisher, IWebHostEnvironment env, ILoggerFactory loggerFactory) : base(capPublisher, env, loggerFactory)
        {
        }
    }

    public class RegistrationTests
    {
        [Fact]
        public async Task ProvidersComeBackByName()
        {
            // TestHost.Build takes a callback over the service collection, and each Add call
            // returns that collection so the calls chain. The unnamed tower is added before
            // TowerA, and both go in by Type rather than by generic argument.
            await using var app = TestHost.Build(services => services
                .AddWastewaterService<WastewaterA>()
                .AddHealthService<HealthA>()
                .AddFuelCnsmService<FuelA>()
                .AddScrewNutService<ScrewNutA>()
                .AddTowerService(typeof(UnnamedTower))
                .AddTowerService(typeof(TowerA)));
            var provider = app.Services.CreateScope().ServiceProvider;

            Assert.False(await provider.GetWastewaterService("wastewater-a").PushRealTimeAsync(new PushWastewaterItemRequest(), new AuthInfo()));
            // HealthA overrides nothing, so this true comes from BaseHealthService's own
            // PushRealTimeAsync.
            Assert.True(await provider.GetHealthService("HEALTH-A").PushRealTimeAsync(new PushHealthItemRequest(), new AuthInfo()));
            Assert.IsType<FuelA>(provider.GetFuelCnsmService("fuel-a"));
            Assert.IsType<ScrewNutA>(provider.GetRequiredService<IUpstreamScrewNutService>());
            Assert.IsType<TowerA>(provider.GetTowerService("tower-a"));
            // An unattributed class name, an unknown name and a null name all give null rather
            // than throwing.
            Assert.Null(provider.GetTowerService("UnnamedTower"));
            Assert.Null(provider.GetTowerService("no-such-tower"));
            Assert.Null(provider.GetTowerService(null));
        }

        [Fact]
        public async Task RegistrationRules()
        {
            await using var app = TestHost.Build(services =>
            {
                // HealthA does not implement IUpstreamTowerService, so registration fails at once
                // inside the configure callback. The message must name both the offending type and
                // the expected interface.
                var error = Assert.Throws<NotSupportedException>(() => services.AddTowerService(typeof(HealthA)));
                Assert.Contains(typeof(HealthA).FullName, error.Message);
                Assert.Contains(typeof(IUpstreamTowerService).FullName, error.Message);
                services.AddLifterService<LifterOne>().AddLifterService<LifterTwo>();
            });
            var provider = app.Services.CreateScope().ServiceProvider;

            // With two lifters registered, resolving the interface directly gives the first one
            // added, while each stays reachable by its own name below.
            Assert.IsType<LifterOne>(provider.GetRequiredService<IUpstreamLifterService>());
            Assert.IsType<LifterOne>(provider.GetLifterService("lifter-one"));
            Assert.IsType<LifterTwo>(provider.GetLifterService("lifter-two"));
        }
    }
}
