/*
 * Serves the device side bar with visu master validation, a device's visu sub-devices and the
 * other devices. It also covers the firmware version, disconnecting after a check, and
 * tag-dependent view fragments.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDeviceSideBarService
    {
        void ValidateAndUpdateVisuMaster(bool value);
        IEnumerable<ISubDeviceModel> GetVisuSubDevices(IPhysicalDeviceModel model);
        IEnumerable<IPhysicalDeviceModel> AllOtherDevices();
        System.Version GetPhysicalDeviceFirmware();
        void DisconnectFromDevice();
        void ShowTagDependentViewFragments();

        bool CanDisconnectFromDevice(IStatefulDeviceConnection deviceConnection);
    }
}
