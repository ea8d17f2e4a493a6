using System;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// The message puts the URL first, then the status code and the text. For example, 404,
    /// "data/import" and "Not Found" give "data/import: 404 (Not Found)".
    /// </summary>
    internal class DataImportServiceException : Exception
    {
        private int statusCode;
        private Uri requestUrl;

        /// <summary>
        /// Exception for Message Context.
        /// </summary>
        /// <param name="statusCode">StatusCode.</param>
        /// <param name="requestUrl">requested resource.</param>
        /// <param name="message">exception message.</param>
        public DataImportServiceException(int statusCode, Uri requestUrl, string message)
            : base(string.Format("{0}: {1} ({2})", requestUrl, statusCode, message))
        {
            this.statusCode = statusCode;
            this.requestUrl = requestUrl;
        }
        
        /// <summary>URL that fired the exception.</summary>
        public Uri Url
        {
            get
            {
                return requestUrl;
            }
        }

        /// <summary>The HTTP response code returned.</summary>
        public int StatusCode
        {
            get
            {
                return statusCode;
            }
        }
    }
}
