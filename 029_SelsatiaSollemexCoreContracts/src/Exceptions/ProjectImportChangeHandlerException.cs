/*
 * Exception that carries a handler name and a message, and overrides Message so that the given
 * text is returned.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Exceptions
{
    public class ProjectImportChangeHandlerException : Exception
    {
        public ProjectImportChangeHandlerException(string handlerName, string message)
        {
            HandlerName = handlerName;
            Message = message;
        }

        public string HandlerName { get; }

        public override string Message { get; }
    }
}
