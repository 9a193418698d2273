/*
 * The item that IUpstreamEnvironmentService pushes in real time; it declares no members.
 */
namespace VelraTro.Security.Model
{
    public class PushEnvironmentItemRequest
    {
    }
}
