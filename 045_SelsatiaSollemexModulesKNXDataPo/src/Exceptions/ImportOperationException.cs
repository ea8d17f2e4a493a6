namespace Selsatia.Sollemex.Modules.KNXDataPoint.Exceptions
{
    using Selsatia.Sollemex.Universal.Exceptions;

    /// <summary>
    /// Represents error when import operation fails because of wrong data
    /// </summary>
    public class ImportOperationException : ExpectedException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportOperationException"/> class.
        /// </summary>
        public ImportOperationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportOperationException"/> class.
        /// </summary>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        public ImportOperationException(string errorMessage)
            : base(errorMessage)
        {
        }
    }
}
