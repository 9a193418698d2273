/*
 * A member-less interface that the tests resolve from services and cast to
 * RealNameSubscribeService.
 */
namespace VelraTro.Security
{
    public interface IRealNameSubscribeService
    {
    }
}
