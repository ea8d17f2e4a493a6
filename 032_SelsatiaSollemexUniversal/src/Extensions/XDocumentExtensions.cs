/*
 * Writes an XDocument to a stream and reads one back from a stream, through XmlWriter and
 * XmlReader.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class XDocumentExtensions
    {
        public static void Serialize(this XDocument me, Encoding encoding, Stream writeTo)
        {
            var writeToStream = writeTo;

            // The XML declaration is kept and names the given encoding, and the output is
            // indented.
            var settings = new XmlWriterSettings { Encoding = encoding, OmitXmlDeclaration = false, Indent = true, };

            // With the default writer settings, disposing the writer leaves the caller's stream
            // open.
            using (var writer = XmlWriter.Create(writeToStream, settings))
            {
                me.Save(writer);
                // Flushing before the writer is disposed pushes all buffered text into the stream.
                writer.Flush();
            }
        }

        public static XDocument Deserialize(this XDocument me, Stream readFrom)
        {
            using (var reader = XmlReader.Create(readFrom))
            {
                // Whitespace is preserved, so text nodes keep their spaces. The result is a new
                // document loaded from the stream, not the instance it is called on.
                return XDocument.Load(reader, LoadOptions.PreserveWhitespace);
            }
        }
    }
}
