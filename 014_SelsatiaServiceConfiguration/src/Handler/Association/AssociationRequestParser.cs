namespace Selsatia.Service.Configuration.Handler.Association
{
    using System;
    using System.Linq;

    using Selsatia.BaseSystem.Helper;
    using Selsatia.BaseSystem.Url;
    using Selsatia.Service.Configuration.DataObject;
    using Selsatia.Service.Configuration.Handler.Export;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Handler.Request.Parser;

    using log4net;

    /// <summary>
    ///     Responsible for parsing request parameter.
    /// </summary>
    public class AssociationRequestParser : IRequestParser
    {
        /// <summary>
        ///     Logger field of the class.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EntityExportRequestParser));

        /// <summary>
        /// The key is compared with string.Equals, which is case-sensitive, so only the exact
        /// lowercase key is recognised.
        /// </summary>
        private const string QueryParameterBaseUrl = "baseurl";

        /// <summary>
        ///     Parses the request.
        /// </summary>
        /// <param name="httpRequest">
        ///     The HTTP Request.
        /// </param>
        /// <param name="body">
        ///     The Data Body.
        /// </param>
        /// <returns>
        ///     Returns the request parameter.
        /// </returns>
        public IRequestParameter Parse(IHttpRequest httpRequest, IDataObject body)
        {
            try
            {
                string baseUrl = string.Empty;
                // If the key is missing, baseUrl stays empty instead of null, which passes the
                // null check in AssociationParameter.
                if (httpRequest.Query.Any(kvp => kvp.Key.Equals(QueryParameterBaseUrl)))
                {
                    // When the key is repeated, only the first occurrence is used.
                    baseUrl = httpRequest.Query.First(kvp => kvp.Key.Equals(QueryParameterBaseUrl)).Value;
                }

                var restUri = new RestUri(httpRequest.Url.AbsolutePath, UriKind.Relative);
                var associationUid = restUri.CollectionPart;
                // A request to the collection itself yields the collection name as its last part,
                // so it is mapped to an empty UID that selects all links.
                if (associationUid == "associations")
                {
                    associationUid = string.Empty;
                }

                return new AssociationParameter(httpRequest.Url, baseUrl, associationUid);
            }
            catch (Exception exception)
            {
                Log.Error(httpRequest.Url.ToString(), exception);
                throw new RequestParserException();
            }
        }

        /// <summary>
        ///     Returns true because parser is always valid.
        /// </summary>
        /// <param name="httpRequest">
        ///     The HTTP Request.
        /// </param>
        /// <param name="body">
        ///     The body.
        /// </param>
        /// <returns>
        ///     True
        /// </returns>
        public bool CanParse(IHttpRequest httpRequest, IDataObject body)
        {
            // This parser accepts every request; bad input shows up only as an exception thrown
            // from Parse.
            return true;
        }
    }
}
