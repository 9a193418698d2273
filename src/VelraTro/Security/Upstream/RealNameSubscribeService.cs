/*
 * Consumes the polling messages published by BaseRealNameService.AsyncQueryExecuteResult and looks
 * up the provider named in the stored request result to ask it for the latest execution result. A
 * pending result is queued for another poll, a final one is published as an execute result, and a
 * failed query throws.
 */
using System;
using System.Threading.Tasks;

using VelraTro.CAP;
using VelraTro.Security.Model;

using DotNetCore.CAP;

namespace VelraTro.Security.Upstream
{
    public class RealNameSubscribeService : BaseCapSubscribe, IRealNameSubscribeService
    {
        private readonly IServiceProvider _provider;
        public RealNameSubscribeService(IServiceProvider provider) : base(provider)
        {
            _provider = provider;
        }

        [CapSubscribe("UpstremAsyncQueryExecuteResult")]
        public async Task QueryExecuteResultAsync(QueryExecuteResultRequest request)
        {
            // If no service is found for ProviderName, the method returns without publishing
            // anything.
            BaseRealNameService service = _provider.GetRealNameService(request.RequestResult.ProviderName);
            if (service.HasVal())
            {
                var result = await service.QueryExecuteResultAsync(request);
                if (result.IsSuccessful)
                {
                    // Re-polls with the original request, which goes out again only while
                    // request.RequestResult.IsSuccessful holds, using the provider's Delay.
                    if (result.Status == ExecuteResultStatus.Pendding)
                    {
                        await service.AsyncQueryExecuteResult(request);
                    }
                    else
                    {
                        await service.WriteExecuteResultAsync(result);
                    }
                }
                else
                {
                    // The exception leaves the handler, so CAP sees this message's consumption as
                    // failed.
                    throw new FailException("查询执行结果失败");
                }
            }
        }
    }
}
