namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
	using System;

	using Selsatia.Sollemex.Universal.Exceptions;

    /// <summary>
    /// Exception if Cast model in Catlog is not valid
    /// </summary>
    public class DeviceCatalogNotValidException : ExpectedException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogNotValidException"/> class.
        /// </summary>
        /// <param name="message">
        /// the message.
        /// </param>
        /// <param name="path">
        /// the path.
        /// </param>
        public DeviceCatalogNotValidException(string message, string path)
			: base($"{message} : {path}")
        {
			this.Path = path;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceCatalogNotValidException"/> class.
		/// </summary>
		/// <param name='message'>The meaningful message of the exception</param>
		public DeviceCatalogNotValidException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogNotValidException"/> class.
        /// </summary>
        /// <param name="message">The meaningful message of the exception</param>
        /// <param name="innerException">Internal exception that caused the current exception to be thrown</param>
        public DeviceCatalogNotValidException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Gets or sets The file path
        /// </summary>
        public string Path { get; internal set; }
    }
}
