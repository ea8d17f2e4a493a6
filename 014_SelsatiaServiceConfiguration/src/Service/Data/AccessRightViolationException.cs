/*
 * Exception raised when a write targets a collection whose access is read-only, carrying the URL
 * that was refused.
 */
using System;

namespace Selsatia.Service.Configuration.Service.Data
{
    public class AccessRightViolationException : OperationNotAllowedException
    {
        public AccessRightViolationException(Uri url)
            : base(url, string.Format("Url {0} does not address a writeable entity collection!", url))
        {
        }
    }
}
