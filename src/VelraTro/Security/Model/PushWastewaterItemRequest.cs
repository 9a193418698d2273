/*
 * The item that IUpstreamWastewaterService pushes in real time; it declares no members.
 */
namespace VelraTro.Security.Model
{
    public class PushWastewaterItemRequest
    {
    }
}
