/*
 * The work record for IUpstreamTowerService.PushWorkAsync; it declares no members.
 */
namespace VelraTro.Security.Model
{
    public class PushTowerWorkRequest
    {
    }
}
