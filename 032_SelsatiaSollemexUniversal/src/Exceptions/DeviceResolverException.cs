namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    /// Exception raised during a device resolver operation.
    /// </summary>
    public class DeviceResolverException : ExpectedException
    {

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="message"> exception message.</param>
        /// <param name="deviceId">The device ID.</param>
        public DeviceResolverException(string message, string deviceId) : base(message)
        {
            // The device id is not part of Message and is only reachable through this read-only
            // property.
            DeviceId = deviceId;
        }

        /// <summary>
        /// Get the device Id.
        /// </summary>
        public string DeviceId
        {
            get;
        }
    }
}
