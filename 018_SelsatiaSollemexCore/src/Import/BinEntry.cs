/*
 * Wraps the content stream of a binary import entry. Its bytes are read as a fresh array through
 * CloneStream, and they can be overwritten in place on the held stream. Asking for an XML document
 * throws. IsEmpty, GetContent and CopyContentTo all read through CloneStream; SaveContent writes
 * straight to the held stream.
 */
using System;
using System.IO;
using System.Xml.Linq;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;

using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Import
{
#pragma warning disable CS0659, S1206

	internal class BinEntry : Entry, IBinEntry
	{
		public BinEntry(string patchedFileName, Stream content, string collection, Lazy<IKeyFactory> keyFactory)
		  : base(patchedFileName, collection, keyFactory)
		{
			this.Stream = content;
		}

		public Stream Stream { get; set; }

		/// <summary>
		/// Each read of IsEmpty builds the whole content array through GetContent before testing
		/// it.
		/// </summary>
		public bool IsEmpty => FileModelConstants.IsDefaultData(this.GetContent());


		public byte[] GetContent()
		{
			using (MemoryStream clonedStream = this.Stream.CloneStream())
			{
				return clonedStream.ToArray();
			}
		}

		public void SaveContent(byte[] newStreamContent)
		{
			using (MemoryStream memoryStream = new MemoryStream(newStreamContent))
			{
				// Reset origin stream
				this.Stream.Position = 0;
				// Setting the length trims leftover bytes when the new content is shorter. For
				// example, with 10 bytes stored and 4 saved, the stream ends at length 4 instead
				// of keeping 6 stale bytes.
				this.Stream.SetLength(newStreamContent.Length);

				memoryStream.CopyTo(this.Stream);
			}
		}

		public override void CopyContentTo(Stream dest)
		{
			using (Stream stream = this.Stream.CloneStream())
			{
				stream.CopyTo(dest);
				stream.Close();
			}
		}

		public override XElement GetDocument()
		{
			throw new NotSupportedException("bin entries do not support xml");
		}

		public override string ToString()
		{
			return "[Binary file]" + this.Collection + ":" + this.GetEntityId();
		}

        public void Dispose()
        {
            // Disposes the held stream only when one is set; a null Stream is skipped.
            this.Stream?.Dispose();
        }
    }
}
