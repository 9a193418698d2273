/*
 * WireRope provider contract: a Delay span and a real-time push of one item, answering a bool.
 */
using System;
using System.Threading.Tasks;

using VelraTro.Security.Model;

namespace VelraTro.Security
{
    public interface IUpstreamWireRopeService
    {
        TimeSpan Delay { get; }

        Task<bool> PushRealTimeAsync(PushWireRopeItemRequest item, AuthInfo auth);
    }
}
