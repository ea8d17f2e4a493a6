/*
 * Declares a catalog item that holds observable children and the grouping category it represents.
 */
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface ICatalogGroupingItemViewModel : ICatalogItemViewModel
   {
      IObservableCollection<ICatalogItemViewModel> Children { get; }
      DeviceCatalogGrouping Grouping { get; }
   }
}
