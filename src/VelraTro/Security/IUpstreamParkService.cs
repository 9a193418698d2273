/*
 * A provider interface with no members, so any class can implement it.
 */
namespace VelraTro.Security
{
    public interface IUpstreamParkService
    {
    }
}
