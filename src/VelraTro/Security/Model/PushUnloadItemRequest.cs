/*
 * The item that IUpstreamUnloadService pushes in real time; it has no members.
 */
namespace VelraTro.Security.Model
{
    public class PushUnloadItemRequest
    {
    }
}
