/*
 * Connects to the configuration service over HTTP with a base URI and credentials. Read, update,
 * delete and create operations take a URI and return an IServiceResponse, apart from the stream
 * read and the simple delete.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IServiceConnector
    {
        Uri BaseUri { get; set; }

        string User { get; }

        string Password { get; }

        IServiceResponse Read(string uri);

        IServiceResponse Update(string uri, XDocument xmlFile);

        IServiceResponse Update(string uri, XElement xmlFile);

        IServiceResponse Delete(string uri);

        IServiceResponse Create(string uri, XElement element);

        IServiceResponse Create(string uri);

        /// <summary>
        /// Stream upload with a content type, an IRequestCancellationToken and a timeout.
        /// </summary>
        IServiceResponse Create(string uri, Stream inputStream, String contentType, IRequestCancellationToken requestCancellationToken, int timeout);

        /// <summary>
        /// Same upload shape, but cancelled through a CancellationTokenSource instead.
        /// </summary>
        IServiceResponse Create(string operationUrl, Stream inputStream, string applicationXml, CancellationTokenSource requestCancellationToken, int timeout);
		
        /// <summary>
        /// Returns the raw stream and not a parsed response.
        /// </summary>
        Stream ReadAsStream(string uri);

        /// <summary>
        /// Returns nothing, unlike Delete, which returns a response.
        /// </summary>
        void SimpleDelete(string uri);
    }
}
