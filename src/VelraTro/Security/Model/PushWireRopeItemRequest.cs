/*
 * The item that IUpstreamWireRopeService pushes in real time; it declares no members.
 */
namespace VelraTro.Security.Model
{
    public class PushWireRopeItemRequest
    {
    }
}
