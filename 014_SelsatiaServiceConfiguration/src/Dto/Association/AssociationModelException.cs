/*
 * Exceptions for association model errors. Their messages combine the URLs involved with a
 * description in one string, and the inner exception may be null.
 */
using System;

namespace Selsatia.Service.Configuration.Dto.Association
{
    public class AssociationModelException : Exception
    {
        public AssociationModelException(string fromUrl, string toUrl, string message, Exception exception)
            : base(string.Format("{0} -> {1} ({2})", toUrl, fromUrl, message), exception)
        {
        }

        public AssociationModelException(string fromUrl, string toUrl, string message)
            : this(fromUrl, toUrl, message, null)
        {
        }

        public AssociationModelException(string toUrl, string message, Exception innerException)
            : base(string.Format("{0} ({1})", toUrl, message), innerException)
        {
        }

        /// <summary>
        /// The cast to Exception is needed because a bare null would match both this overload and
        /// the string-typed from/to/message overload, and the call would not compile.
        /// </summary>
        public AssociationModelException(string toUrl, string message)
            : this(toUrl, message, (Exception)null)
        {
        }
    }
}
