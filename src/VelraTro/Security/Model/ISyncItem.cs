/*
 * A read-only sync item; its SyncId becomes the Id of the results reported for it.
 */
namespace VelraTro.Security.Model
{
    public interface ISyncItem
    {
        long SyncId { get; }

        int ItemType { get; }

        long Id { get; }

        string ProviderName { get; }

        string OutId { get; }
    }
}
