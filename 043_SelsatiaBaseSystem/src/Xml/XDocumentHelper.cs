/*
 * Two static XML entry points: Load decodes a stream with the given encoding into an XDocument,
 * and Parse turns a string into a read-only XPathDocument.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Selsatia.BaseSystem.Xml
{
	public class XDocumentHelper
	{
		public static XDocument Load(Stream inputStream, Encoding encoding)
		{
			// closes the stream after usage
			using (var streamReader = new StreamReader(inputStream, encoding))
			{
				return XDocument.Load(streamReader);
			}
		}

		public static XPathDocument Parse(string content)
		{
			// DTDs are read instead of rejected, and with no resolver set, external entities and
			// DTD files are not fetched.
			var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
			using (var stringReader = new StringReader(content))
			using (var xmlReader = XmlReader.Create(stringReader, settings))
			{
				return new XPathDocument(xmlReader);
			}
		}
	}
}
