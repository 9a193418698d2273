/*
 * Tower provider contract: a Delay span, plus a real-time push and a work push, each answering a
 * bool.
 */
using System;
using System.Threading.Tasks;

using VelraTro.Security.Model;

namespace VelraTro.Security
{
    public interface IUpstreamTowerService
    {
        TimeSpan Delay { get; }

        Task<bool> PushRealtimeAsync(PushTowerItemRequest item, AuthInfo auth);

        Task<bool> PushWorkAsync(PushTowerWorkRequest item, AuthInfo auth);
    }
}
