/*
 * Wastewater provider contract: a Delay span and a real-time push of one item, answering a bool.
 */
using System;
using System.Threading.Tasks;

using VelraTro.Security.Model;

namespace VelraTro.Security
{
    public interface IUpstreamWastewaterService
    {
        TimeSpan Delay { get; }

        Task<bool> PushRealTimeAsync(PushWastewaterItemRequest item, AuthInfo auth);
    }
}
