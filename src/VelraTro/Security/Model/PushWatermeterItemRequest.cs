/*
 * The item that IUpstreamWatermeterService pushes in real time; it has no members.
 */
namespace VelraTro.Security.Model
{
    public class PushWatermeterItemRequest
    {
    }
}
