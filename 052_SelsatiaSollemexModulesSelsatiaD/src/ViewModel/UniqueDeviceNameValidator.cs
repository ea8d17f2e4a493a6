/*
 * Checks that no existing device model already uses a given logical name.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Device;

    public class UniqueDeviceNameValidator : Interfaces.IDeviceNameValidator
    {
        private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;

        public UniqueDeviceNameValidator(IAllDevicesCollectionProvider allDevicesCollectionProvider)
        {
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
        }

        /// <summary>
        /// Drops any device that is not an IDeviceModel. Returns false on the first exact,
        /// case-sensitive LogicalName match; with no devices, every name is valid.
        /// </summary>
        public bool IsValid(string name)
        {
            var allDevices = this.allDevicesCollectionProvider.GetAllDevices().OfType<IDeviceModel>();
            return !allDevices.Any(deviceModel => deviceModel.LogicalName.Equals(name));
        }
    }
}
