// Stand-in: an in-memory message broker for CAP, since no CAP transport package is served here.
// It lives in one process and keeps nothing once the process ends.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using DotNetCore.CAP;
using DotNetCore.CAP.Messages;
using DotNetCore.CAP.Transport;

namespace Stubs
{
    /// <summary>
    /// Takes CAP's sends and hands each message to one consumer of every group subscribed to its
    /// name.
    /// </summary>
    public class InMemoryBroker : ITransport, IConsumerClientFactory
    {
        private readonly List<InMemoryConsumerClient> _clients = new List<InMemoryConsumerClient>();

        public BrokerAddress BrokerAddress => new BrokerAddress("InMemory", "local");

        public bool HasSubscriber(string name)
        {
            lock (_clients) return _clients.Any(c => c.Topics.Contains(name));
        }

        public Task<OperateResult> SendAsync(TransportMessage message)
        {
            string name = message.GetName();
            lock (_clients)
            {
                foreach (var group in _clients.Where(c => c.Topics.Contains(name)).GroupBy(c => c.Group))
                {
                    var headers = new Dictionary<string, string>(message.Headers) { [Headers.Group] = group.Key };
                    group.First().Deliver(new TransportMessage(headers, message.Body));
                }
            }

            return Task.FromResult(OperateResult.Success);
        }

        public Task<IConsumerClient> CreateAsync(string groupName, byte groupConcurrent)
        {
            var client = new InMemoryConsumerClient(groupName, BrokerAddress);
            lock (_clients) _clients.Add(client);
            return Task.FromResult<IConsumerClient>(client);
        }
    }
}
