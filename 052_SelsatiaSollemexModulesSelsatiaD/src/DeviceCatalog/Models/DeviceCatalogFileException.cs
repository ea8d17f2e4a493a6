namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
    using Selsatia.Sollemex.Universal.Exceptions;

    /// <summary>
    /// Exception if a device catalog file cannot be processed
    /// </summary>
    public class DeviceCatalogFileException : ExpectedException
    {
        private readonly string path;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogFileException"/> class.
        /// </summary>
        /// <param name="message">
        /// the message.
        /// </param>
        /// <param name="filename">
        /// the filename.
        /// </param>
        public DeviceCatalogFileException(string message, string filename)
            : base(message)
        {
            this.path = filename;
        }

        /// <summary>
        /// Gets The file path
        /// </summary>
        public string Path => this.path;
    }
}
