/*
 * Holds whether one device command can be used and whether it is marked secure.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class DeviceCommand : IDeviceCommand
    {
        public bool Available { get; internal set; }
        public bool Secure { get; internal set; }
    }
}
