/*
 * Contract for downloading a set of commissioning item view models to their devices and for
 * cancelling them; both calls are awaited by callers.
 */
namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Contracts;

    #endregion

    public interface ICommissioningAggregator
    {
        #region Public Methods and Operators

        Task DownloadAsync(IEnumerable<ICommissioningItemViewModel> items);

        Task CancelAsync(IEnumerable<ICommissioningItemViewModel> items);

        #endregion
    }
}
