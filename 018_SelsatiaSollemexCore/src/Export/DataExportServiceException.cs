/*
 * Exception that keeps an HTTP status code and a request URL, exposed as StatusCode and Url; its
 * message reads "url: code (message)", for example "...: 404 (Not Found)".
 */
using System;

namespace Selsatia.Sollemex.Core.Export
{
    public class DataExportServiceException : Exception
    {
        private readonly int statusCode;
        private readonly Uri requestUrl;

        public DataExportServiceException(int statusCode, Uri requestUrl, string message)
            : base($"{requestUrl}: {statusCode} ({message})")
        {
            this.statusCode = statusCode;
            this.requestUrl = requestUrl;
        }

        public Uri Url => requestUrl;

        public int StatusCode => statusCode;
    }
}
