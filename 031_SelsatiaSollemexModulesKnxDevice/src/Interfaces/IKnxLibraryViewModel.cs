/*
 * Extends the base device library view model contract with an observable collection of catalog
 * item view models.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.KnxDevices.Interfaces
{
  public interface IKnxLibraryViewModel : IDeviceLibraryBaseViewModel
  { 
    IObservableCollection<ICatalogItemViewModel> CatalogItems { get; } 
  }
}
