/*
 * Exposes commissioning item view models as one view model collection through the CommissiongList
 * property.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public interface ICommissioningItemViewModelProvider
    {
        IViewModelCollection<ICommissioningItemViewModel> CommissiongList { get; }
    }
}
