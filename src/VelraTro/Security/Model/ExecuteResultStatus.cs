/*
 * Pendding marks a result that is not yet final; Success and Failure are final.
 */
namespace VelraTro.Security.Model
{
    public enum ExecuteResultStatus
    {
        Pendding,
        Success,
        Failure
    }
}
