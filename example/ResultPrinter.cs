/*
 * Receives CAP messages on the two result topics and prints only those whose Id equals the static
 * SyncId, which the caller sets before pushing. The first matching execution result completes the
 * static Final task that the caller awaits.
 */
using System;
using System.Threading.Tasks;

using DotNetCore.CAP;
using VelraTro.Security.Model;

namespace Example
{
    /// <summary>
    /// Stands for the service that receives the results: prints those of this run's push.
    /// </summary>
    public class ResultPrinter : ICapSubscribe
    {
        public static long SyncId;

        public static readonly TaskCompletionSource<PushExecuteResult> Final = new TaskCompletionSource<PushExecuteResult>();

        [CapSubscribe("UpstreamWriteRequestResult")]
        public void RequestResult(UpstreamResult result)
        {
            if (result.Id == SyncId) Console.WriteLine($"request result {result.Id}: IsSuccessful={result.IsSuccessful}");
        }

        [CapSubscribe("UpstreamWriteExecuteResult")]
        public void ExecuteResult(PushExecuteResult result)
        {
            if (result.Id != SyncId) return;
            Console.WriteLine($"execution result {result.Id}: Status={result.Status} Code={result.Code} Message={result.Message}");
            // TrySetResult ignores any later result, so a repeated message does not throw.
            Final.TrySetResult(result);
        }
    }
}
