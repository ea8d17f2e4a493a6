/*
 * Adapts a factory delegate to the view model creator contract, turning a device model into a
 * device view model.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;

    public class DeviceViewModelCreator : IViewModelCreator<IDeviceModel, IDeviceViewModel>
    {
        /// <summary>
        /// Because the delegate's ISelsatiaDeviceViewModel result is returned as IDeviceViewModel,
        /// that type must derive from IDeviceViewModel.
        /// </summary>
        private Func<IDeviceModel, ISelsatiaDeviceViewModel> creator;

        public DeviceViewModelCreator(Func<IDeviceModel, ISelsatiaDeviceViewModel> creator)
        {
            this.creator = creator;
        }

        public IDeviceViewModel Create(IDeviceModel model)
        {
            // Passes the model straight to the delegate, with no null check and no caching, so
            // each call may produce a new view model.
            return creator(model);
        }
    }
}
