/*
 * A single static CAP SnowflakeId generator hands out distinct long ids for the whole process.
 */
using DotNetCore.CAP.Internal;

namespace VelraTro
{
    public static class SnowflakeHelper
    {
        private static readonly SnowflakeId Snowflake = new SnowflakeId();

        public static long GetId()
        {
            return Snowflake.NextId();
        }
    }
}
