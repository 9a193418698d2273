/*
 * The item that IUpstreamAIService pushes in real time; it declares no members.
 */
namespace VelraTro.Security.Model
{
    public class PushAIItemRequest
    {
    }
}
