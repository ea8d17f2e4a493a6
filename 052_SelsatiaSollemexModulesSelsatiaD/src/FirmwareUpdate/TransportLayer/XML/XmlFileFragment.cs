/*
 * Adapts a deserialized FileFragment to IFileFragment, passing through path and offset, with the
 * uint offset widened to long. It lazily builds and caches an MD5 over the 4-byte fragment length
 * followed by the data.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.Interfaces;
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    public class XmlFileFragment : IFileFragment
    {
        private readonly FileFragment source;
        /// <summary>
        /// Created on the first Hash access and returned on every later access.
        /// </summary>
        private HashAlgorithm hash;

        public XmlFileFragment(FileFragment source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            this.source = source;
        }

        public string RemoteFilePath => this.source.RemoteFilePath;

        public long Offset => this.source.Offset;

        public HashAlgorithm Hash
        {
            get
            {
                if (hash == null)
                {
                    hash = new MD5CryptoServiceProvider();
                    var bytes = source.Value;

                    var length = source.Length;
                    // On big-endian hosts the length is byte-swapped so the prepended bytes keep
                    // little-endian order, for example 256 gives 00 01 00 00. The data array is
                    // reversed there too.
                    if (!BitConverter.IsLittleEndian)
                    {
                        bytes = Enumerable.Reverse(bytes).ToArray();
                        length = BitConverter.ToUInt32(Enumerable.Reverse(BitConverter.GetBytes(length)).ToArray(), 0);
                    }

                    // The declared Length is hashed rather than the actual size of Value.
                    var prepended = BitConverter.GetBytes(length);
                    hash.TransformBlock(prepended, 0, prepended.Length, null, 0);
                    hash.TransformFinalBlock(bytes, 0, bytes.Length);
                }

                return hash;
            }
        }
    }
}
