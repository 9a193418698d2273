/*
 * The item that IUpstreamPowerService pushes in real time; it declares no members.
 */
namespace VelraTro.Security.Model
{
    public class PushPowerItemRequest
    {
    }
}
