/*
 * Hashes a byte array by wrapping it in a memory stream and passing it to the stream ComputeHash
 * extension, which returns a base64 SHA-256 digest.
 */
using System.IO;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class ByteArrayExtensions
    {
        public static string GenerateHash(this byte[] me)
        {
            using (var readFrom = new MemoryStream(me, 0, me.Length))
            {
                return readFrom.ComputeHash();
            }
        }
    }
}
