using System;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    /// Exception raised in the event that a file is opened or used by another process
    /// </summary>
    public class FileInUsageException : ExpectedException
    {
        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="message"> exception message.</param>
        public FileInUsageException(string message) : base(message)
        {
        }
    }
}
