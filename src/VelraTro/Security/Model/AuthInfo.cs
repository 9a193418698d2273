/*
 * Passed to the provider push and read calls; it declares no members.
 */
namespace VelraTro.Security.Model
{
    public class AuthInfo
    {
    }
}
