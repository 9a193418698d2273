/*
 * The real-time item for IUpstreamLifterService.PushRealtimeAsync; it declares no members.
 */
namespace VelraTro.Security.Model
{
    public class PushLiferItemRequest
    {
    }
}
