namespace VelraTro.Security.Model
{
    /// <summary>
    /// The item that IUpstreamHealthService pushes in real time; it has no members.
    /// </summary>
    public class PushHealthItemRequest
    {
    }
}
