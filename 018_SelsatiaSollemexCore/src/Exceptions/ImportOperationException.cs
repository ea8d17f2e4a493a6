using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Exceptions
{
    /// <summary>
    /// Serves as a wrapper for all DataExport/DataImport related exceptions.
    /// </summary>
    public class ImportOperationException : ExpectedException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportOperationException"/> class.
        /// </summary>
        public ImportOperationException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportOperationException"/> class.
        /// </summary>
        /// <param name="errorMessage">Error message.</param>
        public ImportOperationException(string errorMessage)
            : base(errorMessage)
        {
        }
    }
}
