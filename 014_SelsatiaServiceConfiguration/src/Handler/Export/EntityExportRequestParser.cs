using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using log4net;
using Selsatia.BaseSystem.Helper;

namespace Selsatia.Service.Configuration.Handler.Export {
    /// <summary>
    /// Parses the given <see cref="IDataObject"/> into an instance of <see cref="EntityExportParameter"/>.
    /// </summary>
    public class EntityExportRequestParser : IRequestParser {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EntityExportRequestParser));

        /// <summary>
        /// The base url key
        /// </summary>
        private const string QueryParameterBaseUrl = "baseurl";

        /// <summary>
        /// The recursive key.
        /// </summary>
        private const string QueryParameterRecursive = "recursive";

        /// <summary>
        /// See <see cref="IRequestParser.Parse"/>.
        /// </summary>
        public IRequestParameter Parse(IHttpRequest httpRequest, IDataObject body) {
            // Any parse failure is logged with the request address and rethrown as a
            // RequestParserException.
            try {
                // Methods other than GET and POST leave this list empty, giving a parameter with
                // no addresses.
                var urls = new List<Tuple<RestUri, bool>>();

                // GET and POST are checked independently; a request matches at most one, so only
                // one handler adds entries.
                if (IsGet(httpRequest)) {
                    HandleGet(httpRequest, urls);
                }

                if (IsPost(httpRequest)) {
                    HandlePost(body, urls);
                }

                return new EntityExportParameter(httpRequest.Url, urls);
            } catch (Exception exception) {
                // httpRequest itself must be non-null here, or this line throws a
                // NullReferenceException inside the catch block.
                Log.Error(httpRequest.Url.ToString(), exception);

                throw new RequestParserException();
            }
        }

        /// <summary>
        /// See <see cref="IRequestParser.CanParse"/>.
        /// </summary>
        public bool CanParse(IHttpRequest httpRequest, IDataObject body) {
            // Only GET and POST can pass; every other method is refused before parsing.
            if (IsGet(httpRequest)) {
                return ValidateGet(httpRequest);
            }

            // ValidatePost may throw instead of returning false when the length is zero.
            if (IsPost(httpRequest)) {
                return ValidatePost(httpRequest);
            }

            // Returning false here is how other methods are rejected.
            return false;
        }

        /// <summary>
        /// Handles get requests.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/></param>
        /// <param name="urls">The base urls container</param>
        private static void HandleGet(IHttpRequest httpRequest, ICollection<Tuple<RestUri, bool>> urls) =>
            urls.Add(new Tuple<RestUri, bool>(new RestUri(httpRequest.Query.First(kvp => kvp.Key.Equals(QueryParameterBaseUrl)).Value, UriKind.RelativeOrAbsolute), true));

        /// <summary>
        /// Determines wheter the http request is of type get.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/></param>
        /// <returns>True if the method of the request is get.</returns>
        private static bool IsGet(IHttpRequest httpRequest) => httpRequest.Method.Equals(HttpMethod.Get);

        /// <summary>
        /// Determines wheter the http request is of type post.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/></param>
        /// <returns>True if the method of the request is post.</returns>
        private static bool IsPost(IHttpRequest httpRequest) => httpRequest.Method.Equals(HttpMethod.Post);

        /// <summary>
        /// Handles post requests.
        /// </summary>
        /// <param name="body">The <see cref="IDataObject"/></param>
        /// <param name="uris">The base urls container</param>
        private static void HandlePost(IDataObject body, ICollection<Tuple<RestUri, bool>> uris) {
            // A body that is empty or only whitespace throws before any address is added.
            var values = ReadContentFromBody(body);

            // Blank entries, such as those from "a,,b" or a trailing comma, are skipped.
            foreach (var value in values) {
                if (!string.IsNullOrWhiteSpace(value)) { uris.Add(ParseBaseUrl(value)); }
            }
        }

        /// <summary>
        /// Parse the given value into a <see cref="Tuple{T1,T2}"/>.
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>A new instance of <see cref="RestUri"/> with an encapsulated <see cref="bool"/> indicating whether the export is recursive.</returns>
        private static Tuple<RestUri, bool> ParseBaseUrl(string value) {
            // Defaults to non-recursive when the entry carries no recursive parameter.
            var recursive = false;
            // The entry is resolved against a throwaway absolute base so its path and query string
            // can be read apart; only the path is kept.
            var restUri   = new RestUri(new Uri("http://a"), value);

            var param = restUri.GetParameterValue(QueryParameterRecursive);
            if (!string.IsNullOrEmpty(param)) {
                // Convert.ToBoolean accepts only "true"/"false" in any case; other text throws a
                // FormatException, which fails the whole request.
                recursive = Convert.ToBoolean(param);
            }

            // Leading and trailing slashes are stripped, so "/a/b/?recursive=true" becomes "a/b"
            // with recursive true.
            return new Tuple<RestUri, bool>(new RestUri(restUri.AbsolutePath.Trim(new[] { '/' }), UriKind.RelativeOrAbsolute), recursive);
        }

        /// <summary>
        /// Validates get requests.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/></param>
        /// <returns>True if the request can be handled, false otherwise.</returns>
        private static bool ValidateGet(IHttpRequest httpRequest) => httpRequest.Query.Any(kvp => kvp.Key.Equals(QueryParameterBaseUrl));

        /// <summary>
        /// Validates post requests.
        /// </summary>
        /// <param name="httpRequest">The <see cref="IHttpRequest"/></param>
        /// <returns>True if the request can be handled, false otherwise.</returns>
        private static bool ValidatePost(IHttpRequest httpRequest) {
            // The length is read from the query collection under a lower-case key, matching
            // GetValue's rule.
            var contentLength = httpRequest.Query.GetValue("content-length");
            // A missing header converts null to 0 and so throws below; non-numeric text throws a
            // FormatException.
            var length        = Convert.ToInt32(contentLength);

            // An empty POST is signalled by an exception, not by returning false.
            if (length == 0) {
                throw new RequestParserException();
            }

            // A negative length returns false.
            return length > 0;
        }

        /// <summary>
        /// Reads the content from the given <see cref="IDataObject"/>.
        /// </summary>
        /// <param name="body">The <see cref="IDataObject"/></param>
        /// <returns>The urls to export</returns>
        private static IEnumerable<string> ReadContentFromBody(IDataObject body) {
            // The body must be a BinaryDataObject; any other type leaves binary null and the read
            // below fails.
            var binary = body as BinaryDataObject;

            // Disposing the reader also closes the body's content stream.
            using (var reader = new StreamReader(binary.Content)) {
                var content = reader.ReadToEnd();

                if (string.IsNullOrWhiteSpace(content)) {
                    throw new RequestParserException();
                }

                // The sequence is built from the string already read, so using it after the reader
                // is disposed is fine. Only spaces are trimmed; tabs and newlines stay.
                return content.Split(',').Select(value => value.Trim(' '));
            }
        }
    }
}
