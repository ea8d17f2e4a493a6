/*
 * Exception that carries only a message, passed straight to System.Exception.
 */
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public class RestUriParserException : Exception
    {
        public RestUriParserException(string message) : base(message)
        {
        }
    }
}
