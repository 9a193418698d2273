namespace VelraTro.Security.Model
{
    /// <summary>
    /// The item that IUpstreamFuelCnsmService pushes in real time; it declares no members.
    /// </summary>
    public class PushFuelCnsmItemRequest
    {
    }
}
