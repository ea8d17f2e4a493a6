using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class StreamExtensions
    {
        public static MemoryStream CloneStream(this Stream inputStream)
        {
            var memoryStream = new MemoryStream();
            // Requires a seekable stream. The source is rewound before and after copying, so it
            // ends at 0 whatever its starting position, and the clone starts at 0.
            inputStream.Position = 0;
            inputStream.CopyTo(memoryStream);
            inputStream.Position = 0;
            memoryStream.Position = 0;
            return memoryStream;
        }

        public static MemoryStream CloneStream(this MemoryStream inputStream)
        {
            // Same behaviour as the Stream overload; the compiler picks this one for a
            // MemoryStream argument.
            var memoryStream = new MemoryStream();
            inputStream.Position = 0;
            inputStream.CopyTo(memoryStream);
            inputStream.Position = 0;
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        ///     Determines whether the supplied stream is a copy of the current stream by
        ///     performing a byteby-byte comparison.
        ///     The response will be 'false' when the comparison stream supplied is null.
        /// </summary>
        /// <param name="stream">stream conpared by this instance</param>
        /// <param name="compareTo">stream conpared to this instance</param>
        /// <returns>
        ///     'true' when stream is a copy of the current stream, 'false' when stream is not
        ///     a copy and when the object returned is null.
        /// </returns>
        public static Boolean Compare(this Stream stream, Stream compareTo)
        {
            // A null compareTo throws ArgumentNullException.
            if (compareTo == null)
                throw new ArgumentNullException("compareTo");

            int value;
            // Both streams are read from their current positions and are not rewound afterwards.
            // The result is true only when the remaining bytes match and both end together.
            while ((value = stream.ReadByte()) != -1)
            {
                int compared = compareTo.ReadByte();
                if ((compared == -1) || (value != compared)) return false;
            }

            // A longer compareTo still has a byte left here, so it counts as different.
            return (compareTo.ReadByte() == -1);
        }

        /// <summary>
        ///     Copies the contents of input stream to this file stream.
        /// </summary>
        /// <remarks>
        ///     Use it for large streams (>80k). In other case the usual
        ///     File.Create / <see cref="Stream.CopyTo(System.IO.Stream)" /> / Dispose
        ///     is preferable
        /// </remarks>
        /// <param name="that">Stream to copy content of.</param>
        /// <param name="path">Path to copy content to.</param>
        public static void CopyToFile(this Stream that, string path)
        {
            // FileMode.Create overwrites an existing file. Copying starts at the input's current
            // position.
            using (var toStream = new FileStream(path, FileMode.Create))
            {
                that.CopyTo(toStream);
            }
        }

        public static async Task<MemoryStream> CloneStreamAsync(this MemoryStream inputStream)
        {
            var memoryStream = new MemoryStream();
            // ToArray copies the whole buffer regardless of Position and leaves the input's
            // position unchanged.
            var tmp = inputStream.ToArray();
            await memoryStream.WriteAsync(tmp, 0, tmp.Length).ConfigureAwait(false);
            memoryStream.Position = 0;
            return memoryStream;
        }

        public static async Task<MemoryStream> CloneStreamAsync(this Stream inputStream)
        {
            var memoryStream = new MemoryStream();
            // Rewound before and after, as in the synchronous CloneStream, so the stream must be
            // seekable.
            inputStream.Position = 0;
            await inputStream.CopyToAsync(memoryStream).ConfigureAwait(false);
            inputStream.Position = 0;
            memoryStream.Position = 0;
            return memoryStream;
        }

        public static string ComputeHash(this Stream stream)
        {
            var icT = new XmlDsigC14NTransform();
            // With no resolver, external resources referenced by the XML are not fetched while
            // canonicalizing.
            icT.Resolver = null;
            // The stream must contain XML and is read from its current position.
            icT.LoadInput(stream);

            var hashAlgorithm = SHA256.Create();
            var digestedOuput = icT.GetDigestedOutput(hashAlgorithm);
            var base64HashString = Convert.ToBase64String(digestedOuput);
            return base64HashString;
        }
    }
}
