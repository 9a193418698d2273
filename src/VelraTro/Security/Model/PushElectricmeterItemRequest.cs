/*
 * The item that IUpstreamElectricmeterService pushes in real time; it has no members.
 */
namespace VelraTro.Security.Model
{
    public class PushElectricmeterItemRequest
    {
    }
}
