namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Modules.Commissioning.Contracts;

    /// <summary>
    /// Splits devices into newly discovered ones, meaning all discovered devices minus the paired
    /// ones, and devices already assigned for commissioning.
    /// </summary>
    public interface IDeviceCollectionManager
    {
        /// <summary>
        ///     Returns distinct list of new discovered devices - subtract from complete Device List the paired devices
        /// </summary>
        IFilteredCollection<IDiscoveredDeviceViewModel> NewDevices { get; }

        Core.Contracts.IViewModelCollection<ICommissioningItemViewModel> AssignedDevices { get; }
    }
}
