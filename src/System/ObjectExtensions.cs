namespace System
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True for a non-null object; a string must also hold more than white space.
        /// </summary>
        public static bool HasVal(this object value)
        {
            return value is string text ? !string.IsNullOrWhiteSpace(text) : value != null;
        }
    }
}
