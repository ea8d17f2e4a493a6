namespace Selsatia.Sollemex.Modules.KNXDataPoint.Exceptions
{
    using System;

    using Selsatia.Sollemex.Universal.Exceptions;

    /// <summary>
    /// Error indicating that group address import failed because of an invalid file
    /// </summary>
    public class InvalidExportFileImportGroupAddressesException : ImportGroupAddressesException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidExportFileImportGroupAddressesException"/> class.
        /// </summary>
        /// <param name="fileName">
        /// Name of the file which was not recognized as valid.
        /// </param>
        /// <param name="innerException">
        /// The inner exception.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Filename is null or empty
        /// </exception>
        public InvalidExportFileImportGroupAddressesException(string fileName, Exception innerException)
            : base(fileName, innerException)
        {
            // This check runs only after the base constructor has already received the file name,
            // so the base sees a null or empty name before this throws.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("Filename is null or empty");
            }

            // FileName is set only after the check passes, and it stays settable afterwards.
            this.FileName = fileName;
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        public string FileName { get; set; }
    }
}
