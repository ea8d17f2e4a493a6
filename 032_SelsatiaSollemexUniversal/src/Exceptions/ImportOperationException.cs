namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    ///     This exeption will be thrown if there is an issue with a backup operation and we risk
    ///     to overwrite data to the SD card.
    /// </summary>
    public class ImportOperationException : ExpectedException
    {
        /// <summary>
        ///     Initializes a new instance of the ImportOperationException class.
        /// </summary>
        public ImportOperationException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the ImportOperationException with the given error message.
        /// </summary>
        /// <param name="errorMessage">A localizeable and displayable error message.</param>
        public ImportOperationException(string errorMessage) : base(errorMessage)
        {
        }
    }
}
