/*
 * Import failure whose Message and ToString both return one composed text: the file name, the base
 * message, then details from this exception's stack trace or, if that is blank, from the inner
 * exception.
 */
using Selsatia.Sollemex.Universal.Exceptions;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Core.Import
{
    public class ProjectImportException : ExpectedException
    {
        private readonly string filename;

        public ProjectImportException(string filename, string message, Exception exception)
            : base(message, exception)
        {
            this.filename = filename;
        }

        public override string Message
        {
            get
            {
                return ErrorMessage();
            }
        }

        public override string ToString()
        {
            return ErrorMessage();
        }

        private string ErrorMessage()
        {
            return "Could not import Project from File " + filename + "\r\nDescription: " + base.Message + "\r\nDetails: " +
                   CreateDetails();
        }

        private string CreateDetails()
        {
            // StackTrace is null until the exception is thrown, so one that was built but never
            // thrown falls back to the inner exception.
            var details = StackTrace;

            if (string.IsNullOrWhiteSpace(details) &&
                InnerException != null)
            {
                // A nested ProjectImportException gives its innermost exception's message, because
                // its own Message would repeat the whole composed text.
                details = InnerException is ProjectImportException
                    ? InnerException.GetBaseException().Message + "\r\n" + InnerException.StackTrace
                    : InnerException.Message + " " + InnerException.StackTrace;
            }

            if (!string.IsNullOrWhiteSpace(details))
            {
                return "\r\nDetails: " + details;
            }

            return string.Empty;
        }
    }
}
