// Stand-in: one consumer of the in-memory broker for CAP (see InMemoryBroker).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

using DotNetCore.CAP.Messages;
using DotNetCore.CAP.Transport;

namespace Stubs
{
    public class InMemoryConsumerClient : IConsumerClient
    {
        private readonly Channel<TransportMessage> _queue = Channel.CreateUnbounded<TransportMessage>();

        public InMemoryConsumerClient(string group, BrokerAddress address)
        {
            Group = group;
            BrokerAddress = address;
        }

        public string Group { get; }

        public HashSet<string> Topics { get; private set; } = new HashSet<string>();

        public BrokerAddress BrokerAddress { get; }

        public Func<TransportMessage, object, Task> OnMessageCallback { get; set; }

        public Action<LogMessageEventArgs> OnLogCallback { get; set; }

        public void Deliver(TransportMessage message)
        {
            _queue.Writer.TryWrite(message);
        }

        public Task<ICollection<string>> FetchTopicsAsync(IEnumerable<string> topicNames)
        {
            return Task.FromResult<ICollection<string>>(new List<string>(topicNames));
        }

        public Task SubscribeAsync(IEnumerable<string> topics)
        {
            Topics = new HashSet<string>(topics);
            return Task.CompletedTask;
        }

        public async Task ListeningAsync(TimeSpan timeout, CancellationToken cancellationToken)
        {
            await foreach (var message in _queue.Reader.ReadAllAsync(cancellationToken))
            {
                await OnMessageCallback(message, message);
            }
        }

        /// <summary>
        /// Commit and reject do nothing in this stub, whereas broker clients acknowledge or return
        /// the message here.
        /// </summary>
        public Task CommitAsync(object sender)
        {
            return Task.CompletedTask;
        }

        public Task RejectAsync(object sender)
        {
            return Task.CompletedTask;
        }

        public ValueTask DisposeAsync()
        {
            _queue.Writer.TryComplete();
            return ValueTask.CompletedTask;
        }
    }
}
