using Selsatia.Sollemex.Universal.Converter;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// An enumeration (string value) of all information types a device can provide.
    /// </summary>
    [TypeConverter(typeof(DefaultEnumTypeConverter<DeviceHintEnum>))]
    public enum DeviceHintEnum
    {
        /// <summary>
        /// A hint for a firmware upgrade.
        /// </summary>
        FirmwareUpdateAdvice,
        /// <summary>
        /// A hint to change the devices password.
        /// </summary>
        ChangePasswordAdvice,
        /// <summary>
        /// A info for commiossing of devices.
        /// </summary>
        InitialDeviceSpecificLocatedAdvice
    }
}
