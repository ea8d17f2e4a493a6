/*
 * Carries an XML element as the body of a text data object, writing it to and reading it from
 * streams with the base class's encoding; the element comes from the constructor or from
 * Deserialize.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.DataObject
{
	public class XmlDataObject : TextDataObject
	{
		public XmlDataObject(string contentType, System.Text.Encoding encoding)
			: base(contentType, encoding)
		{
		}

		public XmlDataObject(string contentType, System.Text.Encoding encoding, XElement body)
			: base(contentType, encoding)
		{
			if (body == null)
			{
				throw new ArgumentNullException("body");
			}

			this.Element = body;
		}


		public XElement Element { get; private set; }

		public override void Serialize(Stream outputStream)
		{
			var output = outputStream;

			// CloseOutput is false so disposing the writer leaves the caller's stream open.
			var settings = new XmlWriterSettings { CloseOutput = false, Encoding = Encoding };
			using (var writer = XmlWriter.Create(output, settings))
			{
				try
				{
					this.Element.Save(writer);
				}
				catch (Exception e)
				{
					throw new Exception(e.Message + " error while streaming xml: " + this.Element?.ToString());
				}
			}
		}

		public override void Deserialize(Stream inStream)
		{
			// Disposing the StreamReader also closes inStream, unlike Serialize.
			using (var sr = new StreamReader(inStream, this.Encoding))
			{
				this.Element = XElement.Load(sr);
			}
		}
	}
}
