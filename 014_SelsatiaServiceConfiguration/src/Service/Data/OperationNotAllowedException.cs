/*
 * Model exception for operations not permitted on a URL's target, passing the URL as a string to
 * the base.
 */
using System;

namespace Selsatia.Service.Configuration.Service.Data
{
    public class OperationNotAllowedException : ModelException
    {
        /// <summary>
        /// Without a message, the URL is embedded in a default text.
        /// </summary>
        public OperationNotAllowedException(Uri url)
            : base(url.ToString(), string.Format("Operation is not allowed on {0}!", url))
        {
        }

        public OperationNotAllowedException(Uri url, string message)
            : base(url.ToString(), message)
        {
        }
    }
}
