using System;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
    /// <summary>
    /// Throws the exception, if an error occours in service
    /// </summary>
    public class CommissioningServiceException : Exception
    {
        /// <summary>
        /// Carries only a message, with no inner exception.
        /// </summary>
        public CommissioningServiceException(string message)
            : base(message)
        {
        }
    }
}
