/*
 * A provider interface that declares no members, so any class can implement it.
 */
namespace VelraTro.Security
{
    public interface IUpstreamScrewNutService
    {
    }
}
