using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    /// <summary>
    /// Business object (Domain Model) for serializing and deserializing XML data
    /// </summary>
    public class RawDevicePlugInDescriptionModel
    {
        /// <summary>
        /// Manufacturer of the device.
        /// (required)
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// The Model name of the device.
        /// (required)
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// The firmware version of the device
        /// (required) (just the min firmware version, which is nessessary is meant)!!
        /// -> it's because of some sensors, which additional communication objects depends on the firmware version.
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// conditional parameter for components: true can trigger the devicemanagement or backendprocesser to reset/close/init the domain communication
        /// </summary>
        public bool? ResetRequired { get; set; }

        /// <summary>
        /// The hardware version of the device
        /// (required) (just the min hardware version, which is nessessary is meant)!!
        /// -> it's because of some sensors, which additional communication objects depends on the hardware version.
        /// </summary>
        public string HardwareVersion { get; set; }

        /// <summary>
        /// The XMLRPC service url of the device
        /// </summary>
        public Uri XmlRpcUrl { get; set; }

        /// <summary>
        /// The XMLRPC service port of the device
        /// </summary>
        public ushort? XmlRpcPort { get; set; }
    }
}
