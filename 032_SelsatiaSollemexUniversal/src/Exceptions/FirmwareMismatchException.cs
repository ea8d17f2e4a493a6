using System;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    using Version = System.Version;

    /// <summary>
    ///     Device firmware version mismatch exception.
    /// </summary>
    public class FirmwareMismatchException : ExpectedException
    {
        /// <summary>
        ///     Exception constructor.
        /// </summary>
        /// <param name="templateDeviceVersion">Template device version.</param>
        /// <param name="discoveredDeviceVersion">Discovered device version.</param>
        public FirmwareMismatchException(Version templateDeviceVersion, Version discoveredDeviceVersion) : base(
            $"Template device version=[{templateDeviceVersion}], Discovered device version=[{discoveredDeviceVersion}]")
        {
            // Both versions are built into Message through Version.ToString, e.g. "Template device
            // version=[1.2.0], Discovered device version=[1.3.0]". A null version shows as empty
            // brackets.
            TemplateDeviceVersion = templateDeviceVersion;
            DiscoveredDeviceVersion = discoveredDeviceVersion;
        }

        /// <summary>
        ///     Gets current device template version.
        /// </summary>
        public Version TemplateDeviceVersion { get; private set; }

        /// <summary>
        ///     Gets currently discoverd device version.
        /// </summary>
        public Version DiscoveredDeviceVersion { get; private set; }
    }
}
