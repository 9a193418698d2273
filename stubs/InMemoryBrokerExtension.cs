// Stand-in: registers the in-memory broker as CAP's transport (see InMemoryBroker).
using DotNetCore.CAP;
using DotNetCore.CAP.Transport;

using Microsoft.Extensions.DependencyInjection;

namespace Stubs
{
    public class InMemoryBrokerExtension : ICapOptionsExtension
    {
        public void AddServices(IServiceCollection services)
        {
            services.AddSingleton(new CapMessageQueueMakerService("InMemory"));
            services.AddSingleton<InMemoryBroker>();
            services.AddSingleton<ITransport>(provider => provider.GetRequiredService<InMemoryBroker>());
            services.AddSingleton<IConsumerClientFactory>(provider => provider.GetRequiredService<InMemoryBroker>());
        }
    }

    public static class InMemoryBrokerOptions
    {
        public static CapOptions UseInMemoryBroker(this CapOptions options)
        {
            options.RegisterExtension(new InMemoryBrokerExtension());
            return options;
        }
    }
}
