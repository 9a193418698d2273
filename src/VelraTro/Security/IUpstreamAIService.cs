/*
 * AI provider contract: a Delay span and a one-item real-time push that answers a bool.
 */
using System;
using System.Threading.Tasks;

using VelraTro.Security.Model;

namespace VelraTro.Security
{
    public interface IUpstreamAIService
    {
        TimeSpan Delay { get; }

        Task<bool> PushRealTimeAsync(PushAIItemRequest item, AuthInfo auth);
    }
}
