using System;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// A TWControl data exception.
    /// </summary>
    public class DataException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DataException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public DataException(string message, Exception innerException) : base(message, innerException) { }
    }
}
