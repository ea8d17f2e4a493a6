/*
 * Reads a stream in pieces into a buffer that the caller supplies, recording in FragmentInfo how
 * many bytes each read filled. The caller reuses one FragmentInfo and its buffer across calls, so
 * each call overwrites the previous fragment. A count of zero marks the end of the stream. Dispose
 * does nothing, so the stream stays open here.
 */
using System;
using System.IO;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer
{
    internal class DataStreamFragmentation : IDisposable
    {
        private readonly Stream dataIn;
        private readonly uint blockSize;

        internal DataStreamFragmentation(Stream dataIn, uint blockSize)
        {
            if (dataIn == null)
            {
                throw new ArgumentNullException(nameof(dataIn));
            }

            this.dataIn = dataIn;
            this.blockSize = blockSize;
        }

        public void GetNextFragment(FragmentInfo fragmentInfo)
        {
            // The buffer may be larger than blockSize, and the read then asks for the whole
            // buffer, so blockSize acts only as a lower bound.
            if (fragmentInfo.BufferOut.Length < blockSize)
            {
                throw new ArgumentException("Buffer size less than block size");
            }

            // Stream.Read may return fewer bytes than requested before the end, so a short
            // fragment does not by itself mean it is the last.
            var bytesRead = dataIn.Read(fragmentInfo.BufferOut, 0, fragmentInfo.BufferOut.Length);

            fragmentInfo.BytesWritten = Convert.ToUInt32(bytesRead);
        }

        public void Dispose()
        {
        }

        public class FragmentInfo
        {
            public FragmentInfo(byte[] bufferOut)
            {
                if (bufferOut == null)
                {
                    throw new ArgumentNullException(nameof(bufferOut));
                }

                BytesWritten = 0;
                BufferOut = bufferOut;
            }

            public uint BytesWritten { get; set; }

            public byte[] BufferOut { get; }
        }
    }
}
