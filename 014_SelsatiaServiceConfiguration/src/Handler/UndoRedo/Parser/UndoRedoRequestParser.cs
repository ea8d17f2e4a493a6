/*
 * Recognizes requests whose trimmed path is undo or redo and that carry a logentryurl query
 * parameter, and turns them into an UndoRedoRequestParameter. CanParse checks both conditions.
 * Parse assumes they hold, and if anything fails it logs the URL and throws a
 * RequestParserException.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using log4net;
using System;
using System.Linq;
using Selsatia.BaseSystem.Helper;

namespace Selsatia.Service.Configuration.Handler.UndoRedo.Parser
{
    public class UndoRedoRequestParser : IRequestParser
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UndoRedoRequestParser));

        private const string QueryParameterLogEntryUrl = "logentryurl";

        public IRequestParameter Parse(IHttpRequest httpRequest, IDataObject body)
        {
            try
            {
                var restPath = httpRequest.Url.TrimBase().ToLowerInvariant();
                // The path was lowered, so the match ignores case. Any path other than undo, which
                // means redo once CanParse has passed, sets IsUndo to false.
                var isUndo = restPath.Equals("undo");
                var urlString = httpRequest.Query.First(q => q.Key == QueryParameterLogEntryUrl).Value;
                var url = new RestUri(urlString, UriKind.RelativeOrAbsolute).TrimmedBaseUri();

                return new UndoRedoRequestParameter(httpRequest.Url, isUndo, url);
            }
            catch (Exception ex)
            {
                Log.Error(httpRequest.Url.ToString(), ex);
                throw new RequestParserException();
            }
        }

        public bool CanParse(IHttpRequest httpRequest, IDataObject body)
        {
            var restPath = httpRequest.Url.TrimBase().ToLowerInvariant();
            return (restPath.Equals("undo") || restPath.Equals("redo"))
                   && string.IsNullOrEmpty(GetParameterNotFoundMessage(httpRequest, QueryParameterLogEntryUrl));
        }

        /// <summary>
        /// Returns the message for the first listed parameter missing from the query. When all are
        /// present it returns an empty string, which CanParse treats as success.
        /// </summary>
        private string GetParameterNotFoundMessage(IHttpRequest httpRequest, params string[] args)
        {
            foreach (var arg in args.Where(arg => !httpRequest.Query.Any(kvp => kvp.Key.Equals(arg))))
            {
                return string.Format("URL parameter '{0}' must be present in the request", arg);
            }
            return string.Empty;
        }
    }
}
