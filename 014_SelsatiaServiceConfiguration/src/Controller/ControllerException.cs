/*
 * Carries a HandlerResult inside an exception so that the controller catches it and writes that
 * result as the response; the message reads status code, colon, message.
 */
using System;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Controller
{
    public class ControllerException : Exception
    {
        public ControllerException(HandlerResult result)
            : base(string.Format("{0}: {1}", result.StatusCode, result.Message))
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            Result = result;
        }
        public HandlerResult Result { get; private set; }
    }
}
