#region using

using System;
using System.IO;
using System.Net;
using System.ServiceModel.Syndication;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Selsatia.BaseSystem.Xml;

using Microsoft.Http;

#endregion

namespace Selsatia.BaseSystem.Helper
{
	/// <summary>
	/// Helpers for using atom10 protocol with rest service.
	/// </summary>
	public class Atom10Helper
	{
		#region constants

		/// <summary>
		/// Media types with a type parameter that tell Atom entries, feeds and the two XML payloads
		/// apart.
		/// </summary>
		public static readonly string ContentTypeAtomEntry = "application/atom+xml;type=entry";
		public static readonly string ContentTypeAtomFeed = "application/atom+xml;type=feed";
		public static readonly string ContentTypeApplicationXmlAssociations = "application/xml;type=associations";
		public static readonly string ContentTypeApplicationXmlChangesEvent = "application/xml;type=changesevent";

		private const string ServiceCredentialUser = "Service";
		private const string SystemCredentialPassword = "<SERVICE_PASSWORD>";

		#endregion

		#region privat fields

		private readonly string baseUri;
		private HttpClient client;

		#endregion

		#region constructors

		/// <summary>
		/// Create new instance of <c>Atom10Helper</c>, client is created as well.
		/// </summary>
		/// <param name="baseUri">Rest Service base URI</param>
		public Atom10Helper(string baseUri)
		{
			if (baseUri == null)
			{
				throw new ArgumentNullException("baseUri");
			}

			this.baseUri = baseUri;
			client = GetClient();
		}

		/// <summary>
		/// Create new instance of <c>Atom10Helper</c> using the given client.
		/// </summary>
		/// <param name="baseUri">Rest Service base URI.</param>
		/// <param name="client">HttpClient instance.</param>
		public Atom10Helper(string baseUri, HttpClient client)
		{
			if (baseUri == null)
			{
				throw new ArgumentNullException("baseUri");
			}

			this.baseUri = baseUri;
			this.client = client;
		}

		#endregion

		#region public methods

		/// <summary>
		/// Create new <c>SyndicationItem</c> with content of content SyndicationItem from given EPM element.
		/// </summary>
		/// <param name="atomRootElement">Xml representation of atom element.</param>
		/// <returns>New instance of <c>SyndicationItem</c></returns>
		public static SyndicationItem CreateAtomEntry(XNode atomRootElement)
		{
			// The ReadFrom call fails unless the node is an atom:entry element.
			Atom10ItemFormatter atom10Formatter = new Atom10ItemFormatter();
			using (XmlReader itemStreamReader = atomRootElement.CreateReader())
			{
				atom10Formatter.ReadFrom(itemStreamReader);
				return atom10Formatter.Item;
			}
		}

		/// <summary>
		/// Create new <c>SyndicationFeed</c> with content of content SyndicationFeed from given EPM element.
		/// </summary>
		/// <param name="atomRootElement">Xml representation of atom element.</param>
		/// <returns>New instance of <c>SyndicationFeed</c></returns>
		public static SyndicationFeed CreateAtomFeed(XNode atomRootElement)
		{
			Atom10FeedFormatter atom10Formatter = new Atom10FeedFormatter();
			using (XmlReader itemStreamReader = atomRootElement.CreateReader())
			{
				atom10Formatter.ReadFrom(itemStreamReader);
				return atom10Formatter.Feed;
			}
		}

		/// <summary>
		/// Gets the empty entry template.
		/// </summary>
		/// <param name="category">Category for creating specific template.</param>
		/// <returns><c>SyndicationItem</c> instance.</returns>
		public SyndicationItem GetEntityTemplate(string category)
		{
			// The path is lowercased, so "Folder" asks for "new/folder".
			return this.GetAtomEntry(string.Format("new/{0}", category).ToLowerInvariant());
		}

		/// <summary>
		/// Gets the empty entry template.
		/// </summary>
		/// <param name="category">Category for creating specific template.</param>
		/// <returns><c>XDocument</c> instance of representation.</returns>
		public XDocument GetTemplateXmlRepresentation(string category)
		{
			// Sets service credentials on the client only when it has none, so a client given
			// through the constructor keeps its own settings.
			if (this.client.TransportSettings.Credentials == null)
			{
				this.client.TransportSettings.Credentials = new NetworkCredential(ServiceCredentialUser, SystemCredentialPassword);
			}
			// Asks for the ".xml" representation, unlike GetEntityTemplate, which reads the Atom
			// entry.
			HttpResponseMessage responseMessage = client.Get(string.Format("new/{0}.xml", category).ToLowerInvariant());
			responseMessage.EnsureStatusIsSuccessful();
			return XDocumentHelper.Load(responseMessage.Content.ReadAsStream(), Encoding.UTF8);
		}

		/// <summary>
		/// Reads and Creates <c>SyndicationItem</c> from a remote endpoint given in relative URI.
		/// </summary>
		/// <param name="relativeUri">Uri of remote endpoint relative to base uri.</param>
		/// <returns>New instance of <c>SyndicationItem</c>.</returns>
		public SyndicationItem GetAtomEntry(string relativeUri)
		{
			// Only 200 passes; other success codes such as 201 or 204 throw too.
			HttpResponseMessage responseMessage = client.Get(relativeUri).EnsureStatusIs(HttpStatusCode.OK);
			return CreateAtomEntry(XDocumentHelper.Load(responseMessage.Content.ReadAsStream(), Encoding.UTF8).Root);
		}

		/// <summary>
		/// Reads and Creates <c>SyndicationFeed</c> from a remote endpoint given in relative URI.
		/// </summary>
		/// <param name="relativeUri">Uri of remote endpoint relative to base uri.</param>
		/// <returns>New instance of <c>SyndicationFeed</c>.</returns>
		public SyndicationFeed GetAtomFeed(string relativeUri)
		{
			HttpResponseMessage responseMessage = client.Get(relativeUri).EnsureStatusIs(HttpStatusCode.OK);
			return CreateAtomFeed(XDocumentHelper.Load(responseMessage.Content.ReadAsStream(), Encoding.UTF8).Root);
		}

		/// <summary>
		/// Writes atom entry to the stream and moves position back to beginning
		/// </summary>
		/// <param name="entry">Entry for serialization.</param>
		/// <param name="outputStream">Target output stream.</param>
		/// <param name="encoding">Encoding.</param>
		public void CreateStream(SyndicationItem entry, Stream outputStream, Encoding encoding)
		{
			XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Encoding = encoding };

			// Disposing the XmlWriter may close outputStream too, since the default settings close
			// the output; the Position reset below then needs an open stream.
			using (XmlWriter xmlWriter = XmlWriter.Create(outputStream, xmlWriterSettings))
			{
				entry.GetAtom10Formatter().WriteTo(xmlWriter);
				xmlWriter.Flush();
			}

			outputStream.Position = 0;
		}

		/// <summary>
		/// Serialize atom entry to the string
		/// </summary>
		/// <param name="entry">Entry to serialize.</param>
		/// <param name="encoding">Exported string encoding.</param>
		/// <returns>Atom entry as string.</returns>
		public string Serialize(SyndicationItem entry, Encoding encoding)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// A StringBuilder writer is always UTF-16, so the given encoding only changes the name
			// in the XML declaration.
			XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { Encoding = encoding };
			Atom10ItemFormatter itemFormatter = new Atom10ItemFormatter(entry);

			using (XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings))
			{
				itemFormatter.WriteTo(xmlWriter);
				xmlWriter.Flush();
			}

			return stringBuilder.ToString();
		}
		#endregion

		#region private methods

		private HttpClient GetClient()
		{
			// Runs from the first constructor only, when client is still null, so the client is
			// made once.
			if (this.client == null)
			{
				this.client = new HttpClient(baseUri);
				this.client.TransportSettings.Credentials = new NetworkCredential(ServiceCredentialUser, SystemCredentialPassword);
			}

			return this.client;
		}
		#endregion
	}
}
