using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Contracts.ProjectIntegrity
{
    /// <summary>
    /// Exception to be thrown, when there is any violation of project integrity.
    /// </summary>
    public class ProjectIntegrityException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="errorMessages">List of individual error messages.</param>
        public ProjectIntegrityException(string message, IEnumerable<string> errorMessages) : base(message)
        {
            // Stored as given; a lazy sequence is enumerated again each time the message is built.
            this.ErrorMessages = errorMessages;
        }

        /// <summary>
        /// Gets the error messages.
        /// </summary>
        public IEnumerable<string> ErrorMessages { get; }

        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
        public override string Message => this.BuildErrorString();

        /// <summary>
        /// Creates and returns a string representation of the current exception.
        /// </summary>
        public override string ToString()
        {
            return this.BuildErrorString();
        }

        private string BuildErrorString()
        {
            // Joins the entries with colons, e.g. "a", "b" gives "a:b". A null list gives null,
            // and an empty list makes Aggregate throw InvalidOperationException.
            return this.ErrorMessages?.Aggregate((i, j) => i + ":" + j);
        }
    }
}
