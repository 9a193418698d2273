/*
 * Lifter provider contract: a Delay span, plus a real-time push and a work-record push, each
 * answering a bool.
 */
using System;
using System.Threading.Tasks;

using VelraTro.Security.Model;

namespace VelraTro.Security
{
    public interface IUpstreamLifterService
    {
        TimeSpan Delay { get; }

        Task<bool> PushRealtimeAsync(PushLiferItemRequest request, AuthInfo auth);

        Task<bool> PushWorkAsync(PushLiferWorkRequest request, AuthInfo auth);
    }
}
