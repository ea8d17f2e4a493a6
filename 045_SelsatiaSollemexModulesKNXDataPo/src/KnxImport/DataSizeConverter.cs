/*
 * Turns a data size text such as "4 Bit" or "2 Bytes" into a bit count, returning 0 when the text
 * is null or names no known unit.
 */
using System;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    /// <inheritdoc cref="IDataSizeConverter" />
    public class DataSizeConverter : IDataSizeConverter
    {
        /// <inheritdoc cref="IDataSizeConverter.ConvertToInt" />
        public int ConvertToInt(string datasize)
        {
            if (datasize != null)
            {
                var size = GetSizeFromString(datasize, "Bit", 1);
                if (size != 0)
                {
                    return size;
                }
                // Bytes must be tried before Byte, because "2 Bytes" contains "Byte" and stripping
                // only that leaves "2 s", which the number conversion rejects.
                size = GetSizeFromString(datasize, "Bytes", 8);
                if (size != 0)
                {
                    return size;
                }
                size = GetSizeFromString(datasize, "Byte", 8);
                if (size != 0)
                {
                    return size;
                }
            }
            return 0;
        }

        private int GetSizeFromString(string datasize, string dataType, int multiplier)
        {
            if (datasize.Contains(dataType))
            {
                // Example: "2 Bytes" gives 2 × 8 = 16, while "0 Bit" gives 0, so the caller moves
                // on to the next unit.
                return Convert.ToUInt16(datasize.Replace(dataType, string.Empty).Trim()) * multiplier;
            }
            return 0;
        }
    }
}
