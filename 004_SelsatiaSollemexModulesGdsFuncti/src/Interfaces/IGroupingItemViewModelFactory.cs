/*
 * Builds the functional item view models shown for one physical device and returns them as an
 * observable collection.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

public interface IGroupingItemViewModelFactory
{
    IObservableCollection<IFunctionalItemViewModel> Create(IPhysicalDeviceModel deviceModel);
}
