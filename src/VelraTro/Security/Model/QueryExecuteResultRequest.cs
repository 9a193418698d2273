/*
 * Wraps the request result whose Id and ProviderName the poll looks up.
 */
namespace VelraTro.Security.Model
{
    public class QueryExecuteResultRequest
    {
        public UpstreamResult RequestResult { get; set; }
    }
}
