using System;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    using Version = System.Version;

    ///  <summary>
    /// Raised in case a device item is missing in the device catalog
    /// </summary>
    public class MissingDeviceCatalogItemException : ExpectedException
    {
        ///  <summary>
        /// Constructs a new instance of MissingDeviceCatalogItemException
        ///  </summary>
        ///  <param name="firmwareVersion">the firmwareversion which is missing</param>
        ///  <param name="deviceName">the device name which can be shown in the error message. This field can be left empty and won't be displayed in the error message</param>
        ///  <param name="deviceType">the device type which can be left blank. This field can be left empty and won't be displayed in the error message</param>
        public MissingDeviceCatalogItemException(Version firmwareVersion, string deviceName = "", string deviceType = "") :
            base($"catalog item with firmware version {firmwareVersion} not found")
        {
            // Message names only the firmware version. Name and type are kept only in the
            // properties. The string constructor runs Version.Parse first, so a null string, or
            // one like "1" without a minor part, throws before this point.
            DeviceName = deviceName;
            DeviceType = deviceType;
            // FirmwareVersion has a public setter, but Message was built at construction and will
            // not follow later changes.
            FirmwareVersion = firmwareVersion;
        }

        ///  <summary>
        /// Constructs a new instance of MissingDeviceCatalogItemException
        ///  </summary>
        /// <param name="firmwareVersion">the firmwareversion which is missing</param>
        /// <param name="deviceName">the device name which can be shown in the error message. This field can be left empty and won't shown in the exception text</param>
        /// <param name="deviceType">the device type which can be left blank. This field can be left empty and won't shown in the exception text</param>
        public MissingDeviceCatalogItemException(string firmwareVersion, string deviceName = "", string deviceType = "") : this(Version.Parse(firmwareVersion), deviceName, deviceType)
        {

        }

        ///  <summary>
        /// The device name which can be shown in the error message. This field can be left empty and won't be displayed in the error message
        ///  </summary>
        public string DeviceName { get; }

        /// <summary>
        /// The device type which can be left blank. This field can be left empty and won't shown in the exception text
        /// </summary>
        public string DeviceType{ get; }

        ///  <summary>
        /// the firmware version which isn't available in the catalog. This field can be left blank and won't shown in the exception text
        ///  </summary>
        public Version FirmwareVersion { get; set; }
    }
}
