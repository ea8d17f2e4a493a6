/*
 * Wraps an XmlReader as a data object that can be written out exactly once. Serialize loads the
 * whole element from the reader, writes it to the stream with the object's encoding, and then
 * disposes the reader and sets it to null. Any later Serialize call throws DataObjectException.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.DataObject
{
    public class XmlReaderDataObject : TextDataObject
    {
        private XmlReader reader;

        public XmlReaderDataObject(string contentType, Encoding encoding, XmlReader reader) : base(contentType, encoding)
        {
            this.reader = reader;
        }

        public override void Serialize(Stream outputStream)
        {
            if (reader == null)
            {
                throw new DataObjectException("Object was already serialized to an outputstream in reader is disposed.");
            }
            // CloseOutput false leaves outputStream open after the writer is disposed, so the
            // caller still owns it.
            using (XmlWriter writer = XmlWriter.Create(outputStream, new XmlWriterSettings { CloseOutput = false, Encoding = Encoding }))
            {
                try
                {
                    using (XmlReader r = reader)
                    {
                        XElement.Load(r).WriteTo(writer);
                    }
                }
                finally
                {
                    // The reader is cleared even when loading or writing fails, so a failed
                    // attempt also uses up the object.
                    reader = null;
                }
            }
        }

        public override void Deserialize(Stream inStream)
        {
            throw new NotImplementedException();
        }
    }
}
