/*
 * The real-time item for IUpstreamTowerService.PushRealtimeAsync; it has no members.
 */
namespace VelraTro.Security.Model
{
    public class PushTowerItemRequest
    {
    }
}
