using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Exceptions
{
    /// <summary>
    /// Represents an exception during in the DeviceResolver.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Universal.Exceptions.ExpectedException" />
    public class DeviceResolverException : ExpectedException
    {
        /// <summary>
        /// Set once in the constructor and never changed.
        /// </summary>
        private readonly string deviceId;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceResolverException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="deviceId">The unique device identifier.</param>
        public DeviceResolverException(string message, string deviceId)
            : base(message)
        {
            // Kept so handlers can report which device could not be resolved, separately from the
            // message text.
            this.deviceId = deviceId;
        }

        /// <summary>
        /// Gets the unique device identifier.
        /// </summary>
        public string DeviceId
        {
            get { return this.deviceId; }
        }
    }
}
