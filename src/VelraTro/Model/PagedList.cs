/*
 * Generic result of the paged user queries; it declares no members.
 */
namespace VelraTro.Model
{
    public class PagedList<T>
    {
    }
}
