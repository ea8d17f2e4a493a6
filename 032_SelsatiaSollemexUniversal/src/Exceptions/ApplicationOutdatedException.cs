namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    ///     This exception is thrown if the actual device application is to old and needs an update.
    /// </summary>
    public class ApplicationOutdatedException : FirmwareOutdatedException
    {
        /// <summary>
        ///     Exception class.
        /// </summary>
        /// <param name="deviceType">Device type of the device.</param>
        /// <param name="firmwareVersion">Current firmware version of the device.</param>
        /// <param name="minObvobexVersion">Minimum OBVOBEX version required.</param>
        public ApplicationOutdatedException(string deviceType, string firmwareVersion, string minObvobexVersion) : base(deviceType, firmwareVersion)
        {
            // This derives from FirmwareOutdatedException, so a catch for that type also catches
            // this one. A handler for this type must come first.
            MinimumObvobexVersion = minObvobexVersion;
        }

        /// <summary>
        ///     Gets minimum OBVOBEX version required.
        /// </summary>
        public string MinimumObvobexVersion { get; private set; }
    }
}
