/*
 * Health provider contract: a Delay span and a one-item real-time push answering true or false.
 */
using System;
using System.Threading.Tasks;

using VelraTro.Security.Model;

namespace VelraTro.Security
{
    public interface IUpstreamHealthService
    {
        TimeSpan Delay { get; }

        Task<bool> PushRealTimeAsync(PushHealthItemRequest item, AuthInfo auth);
    }
}
