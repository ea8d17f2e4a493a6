using System;
using System.IO;

namespace Selsatia.BaseSystem.ExtensionMethods
{
    /// <summary>
    /// Adds extensions methods to a stream.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Copies the stream content to a target stream.
        /// </summary>
        /// <param name="stream">The stream that shall be copied.</param>
        /// <param name="target">The target.</param>
        /// <param name="bufferSize">Size of the buffer.</param>
        /// <exception cref="ArgumentNullException">target</exception>
        public static void CopyTo(this Stream stream, Stream target, int bufferSize)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            // With bufferSize 0 the first Read returns 0, so nothing is copied. A negative size
            // throws when the buffer is allocated.
            byte[] buffer = new byte[bufferSize];
            int readBytes;
            // Copying starts at the source's current position and runs to its end. Neither stream
            // is rewound before or after.
            while ((readBytes = stream.Read(buffer, 0, bufferSize)) > 0)
            {
                target.Write(buffer, 0, readBytes);
            }
        }

        /// <summary>
        /// Returns the stream content as byte array.
        /// </summary>
        /// <param name="stream">The source stream.</param>
        /// <returns>The stream content as byte array.</returns>
        public static byte[] AsByteArray(this Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {                
                // Only bytes from the source's current position onward are captured.
                stream.CopyTo(memoryStream, 1024);

                // After the copy, Position equals the number of bytes written, so it sizes the
                // array. It is then reset so the bytes can be read back.
                var streamValue = new byte[memoryStream.Position];
                memoryStream.Position = 0;
                memoryStream.Read(streamValue, 0, streamValue.Length);

                return streamValue;
            }
        }

        /// <summary>
        /// Compares a stream to an other stream.
        /// </summary>
        /// <param name="stream">The stream to compare.</param>
        /// <param name="compareTo">The stream to compare this stream to.</param>
        /// <returns>True if both streams contain the same bytes.</returns>
        /// <exception cref="ArgumentNullException">compareTo</exception>
        public static bool Compare(this Stream stream, Stream compareTo)
        {
            if (compareTo == null)
            {
                throw new ArgumentNullException("compareTo");
            }

            // Both streams are read from their current positions and are consumed. Each value is
            // one byte, 0 to 255.
            int hash;
            while ((hash = stream.ReadByte()) != -1)
            {
                int compareHash = compareTo.ReadByte();
                // If compareTo ends first, the streams differ.
                if (compareHash == -1 || hash != compareHash)
                {
                    return false;
                }
            }
            // This stream has ended, so the streams are equal only if compareTo is also at its
            // end. For example, {1,2} against {1,2,3} gives false.
            return compareTo.ReadByte() == -1;
        }
    }
}
