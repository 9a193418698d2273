/*
 * Adapts CAP's publisher to the library's ICapPublisher by handing each member to the CAP
 * publisher given in the constructor. Transaction reads and writes go to that publisher too, so
 * both objects share one transaction state. The two added overloads map onto CAP calls: a delayed
 * publish becomes PublishDelayAsync, and a Target publish uses the route string as the message
 * name.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using VelraTro.CAP.Models;

using DotNetCore.CAP;

namespace VelraTro.CAP
{
    /// <summary>
    /// Hands every call on to the publisher that CAP registers. Register it beside AddCap with
    /// services.AddSingleton&lt;VelraTro.CAP.ICapPublisher, CapPublisher&gt;().
    /// </summary>
    public class CapPublisher : ICapPublisher
    {
        private readonly DotNetCore.CAP.ICapPublisher _publisher;

        public CapPublisher(DotNetCore.CAP.ICapPublisher publisher)
        {
            _publisher = publisher;
        }

        public IServiceProvider ServiceProvider => _publisher.ServiceProvider;

        public ICapTransaction Transaction
        {
            get => _publisher.Transaction;
            set => _publisher.Transaction = value;
        }

        /// <summary>
        /// The argument order differs from CAP's: the delay comes last here and first in
        /// PublishDelayAsync. No headers or callback name are passed on.
        /// </summary>
        public Task PublishAsync<T>(string name, T content, TimeSpan delay)
        {
            return _publisher.PublishDelayAsync(delay, name, content);
        }

        /// <summary>
        /// The message name is the route, so Target.Create("Labor", "PushWorker") publishes to
        /// "Labor.PushWorker", and subscribers must use exactly that name.
        /// </summary>
        public Task PublishAsync<T>(Target target, T content)
        {
            return _publisher.PublishAsync(target.Route, content);
        }

        /// <summary>
        /// This overload and those after it pass their arguments through unchanged, so when a
        /// caller omits them, the null callback name and the default token given here are what CAP
        /// receives.
        /// </summary>
        public Task PublishAsync<T>(string name, T contentObj, string callbackName = null, CancellationToken cancellationToken = default)
        {
            return _publisher.PublishAsync(name, contentObj, callbackName, cancellationToken);
        }

        public Task PublishAsync<T>(string name, T contentObj, IDictionary<string, string> headers, CancellationToken cancellationToken = default)
        {
            return _publisher.PublishAsync(name, contentObj, headers, cancellationToken);
        }

        public void Publish<T>(string name, T contentObj, string callbackName = null)
        {
            _publisher.Publish(name, contentObj, callbackName);
        }

        public void Publish<T>(string name, T contentObj, IDictionary<string, string> headers)
        {
            _publisher.Publish(name, contentObj, headers);
        }

        public Task PublishDelayAsync<T>(TimeSpan delayTime, string name, T contentObj, IDictionary<string, string> headers, CancellationToken cancellationToken = default)
        {
            return _publisher.PublishDelayAsync(delayTime, name, contentObj, headers, cancellationToken);
        }

        public Task PublishDelayAsync<T>(TimeSpan delayTime, string name, T contentObj, string callbackName = null, CancellationToken cancellationToken = default)
        {
            return _publisher.PublishDelayAsync(delayTime, name, contentObj, callbackName, cancellationToken);
        }

        public void PublishDelay<T>(TimeSpan delayTime, string name, T contentObj, IDictionary<string, string> headers)
        {
            _publisher.PublishDelay(delayTime, name, contentObj, headers);
        }

        public void PublishDelay<T>(TimeSpan delayTime, string name, T contentObj, string callbackName = null)
        {
            _publisher.PublishDelay(delayTime, name, contentObj, callbackName);
        }
    }
}
