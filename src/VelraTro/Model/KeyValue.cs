/*
 * A mutable key and value pair whose properties start at their defaults.
 */
namespace VelraTro.Model
{
    public class KeyValue<TKey, TValue>
    {
        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }
}
