/*
 * Create passes the model straight to the delegate supplied at construction and returns its
 * result, so all creation logic and null handling rest with that delegate.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
    using Selsatia.Sollemex.Universal.Interfaces;

    public class DeviceViewModelCreator : IViewModelCreator<IPhysicalDeviceModel, IDeviceViewModel>
    {
        private Func<IPhysicalDeviceModel, IDeviceViewModel> creator;

        public DeviceViewModelCreator(Func<IPhysicalDeviceModel, IDeviceViewModel> creator)
        {
            this.creator = creator;
        }

        public IDeviceViewModel Create(IPhysicalDeviceModel model)
        {
            return this.creator(model);
        }
    }
}
