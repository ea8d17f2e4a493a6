/*
 * Set of the five firmware-update commands a device may support. Each one starts out unavailable,
 * and the factory's object initializers enable them selectively.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class DeviceCommands : IDeviceCommands
    {
        /// <summary>
        /// Every command is created up front, so a consumer can read any command's Available flag
        /// without a null check.
        /// </summary>
        public DeviceCommands()
        {
            ConfigurationReset = new DeviceCommand();
            FactoryReset = new DeviceCommand();
            ProjectDataHost = new DeviceCommand();
            ProjectDataReset = new DeviceCommand();
            ProjectSafe = new DeviceCommand();
        }
        public IDeviceCommand ConfigurationReset { get; internal set; }
        public IDeviceCommand FactoryReset { get; internal set; }
        public IDeviceCommand ProjectDataHost { get; internal set; }
        public IDeviceCommand ProjectDataReset { get; internal set; }
        public IDeviceCommand ProjectSafe { get; internal set; }
    }
}
