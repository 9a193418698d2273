/*
 * The work record for IUpstreamLifterService.PushWorkAsync; it has no members.
 */
namespace VelraTro.Security.Model
{
    public class PushLiferWorkRequest
    {
    }
}
