/*
 * Formats a byte array as space-separated hex pairs, e.g. {0x0A, 0xFF} gives "0A FF"; a maxLength
 * of 0 means the whole array, otherwise at most the first maxLength bytes are formatted.
 */
using System;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    public static class ExtensionUtils
    {
        public static string ByteArrayToString(this byte[] ba, int maxLength = 0)
        {
            string str;
            if (maxLength == 0)
            {
                str = BitConverter.ToString(ba);
            }
            else
            {
                str = BitConverter.ToString(ba, 0, Math.Min(maxLength, ba.Length));
            }
            return str.Replace("-", " ");
        }
    }
}
