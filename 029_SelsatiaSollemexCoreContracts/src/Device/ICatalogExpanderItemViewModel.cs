/*
 * Declares a catalog item with observable children and a settable expanded state.
 */
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface ICatalogExpanderItemViewModel : ICatalogItemViewModel
   {
      IObservableCollection<ICatalogItemViewModel> Children { get; }
      bool IsExpanded { get; set; }
   }
}
