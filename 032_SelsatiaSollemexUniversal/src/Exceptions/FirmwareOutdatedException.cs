namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    /// This exception is thrown if the actual device firmware is too old.
    /// </summary>
    public class FirmwareOutdatedException : ExpectedException
    {
        /// <summary>
        /// Exception class.
        /// </summary>
        /// <param name="deviceType">Device type of the device.</param>
        /// <param name="firmwareVersion">Current firmware version.</param>
        public FirmwareOutdatedException(string deviceType, string firmwareVersion)
        {
            // The parameterless base constructor is used, so Message carries no device data.
            // Device type and firmware version reach callers only through these properties.
            DeviceType = deviceType;
            FirmwareVersion = firmwareVersion;
        }

        /// <summary>
        /// Gets  device type for the device that cause the exception.
        /// </summary>
        public string DeviceType { get; private set; }

        /// <summary>
        /// Gets firmware version for the device that cause the exception.
        /// </summary>
        public string FirmwareVersion { get; private set; }
    }
}
