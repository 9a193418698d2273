/*
 * An element of the lists that PushProjectAsync sends; it has no members.
 */
namespace VelraTro.Security.Model.Labor
{
    public class PushProjectRequest
    {
    }
}
