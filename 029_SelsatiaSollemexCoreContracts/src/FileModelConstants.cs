/*
 * Defines a default file content of one zero byte and tests whether a given array holds exactly
 * that content.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public static class FileModelConstants
    {
        public static readonly byte[] DefaultNonNullData = { 0 };

        public static bool IsDefaultData(byte[] value)
        {
            // A null array fails the length comparison; {0} gives true, while {1} and {0,0} give
            // false.
            return value?.Length == DefaultNonNullData.Length && DefaultContentEquals(value);
        }

        private static bool DefaultContentEquals(byte[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                if (DefaultNonNullData[i] != value[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
