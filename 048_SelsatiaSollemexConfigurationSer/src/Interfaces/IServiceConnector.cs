/*
 * Contract for talking to the service by URI. It reads responses, schemas, streams or XML readers,
 * and it creates, updates and deletes entries, all returning IServiceResponse except SimpleDelete.
 * BaseUri is settable, while User and Password are read-only.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IServiceConnector
    {
        Uri BaseUri { get; set; }
        string User { get; }
        string Password { get; }

        IServiceResponse Read(Uri uri);

        XDocument ReadSchema(Uri uri);

        IServiceResponse Update(Uri uri, XDocument xmlFile);

        IServiceResponse Update(Uri uri, XElement xmlFile);

        IServiceResponse Delete(Uri uri);

        IServiceResponse Create(Uri uri, XElement element);

        IServiceResponse Create(Uri uri);

        /// <summary>
        /// This stream overload also takes a content type, a cancellation token and a timeout.
        /// </summary>
        IServiceResponse Create(Uri uri, Stream inputStream, string contentType, IRequestCancellationToken requestCancellationToken, int timeout);

        XmlReader ReadAsXmlReader(Uri uri);

        Stream ReadAsStream(Uri uri);

        XDocument ReadDataModel();

        void SimpleDelete(Uri uri);
    }
}
