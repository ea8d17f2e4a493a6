/*
 * Gives the generic view-model creator a concrete type for firmware update items; the delegate
 * passed in goes straight to the base and builds each item view model.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.ViewModels
{
    public class FirmwareUpdateItemViewModelCreator : ViewModelCreator<IFirmwareUpdateItemModel, IFirmwareUpdateItemViewModel>
    {
        public FirmwareUpdateItemViewModelCreator(Func<IFirmwareUpdateItemModel, IFirmwareUpdateItemViewModel> creator) :
            base(creator)
        {
        }
    }
}
