/*
 * Maps an observable collection of configurable components to an observable collection of their
 * view models in one call.
 */
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IConfigurableCommissioningComponentViewModelFactory
    {
        IObservableCollection<IConfigurableCommissioningComponentViewModel> Create(IObservableCollection<IConfigurableCommissioningComponent> modelConfigurableCommissioningComponents);
    }
}
