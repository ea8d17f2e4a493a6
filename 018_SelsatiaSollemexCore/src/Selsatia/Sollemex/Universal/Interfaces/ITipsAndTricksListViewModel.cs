/*
 * Declares a view model that exposes its tips and tricks entries as a list.
 */
namespace Selsatia.Sollemex.Universal.Interfaces {
    using System.Collections.Generic;

    public interface ITipsAndTricksListViewModel {

        IList<ITipsAndTricksViewModel> TipsAndTricks { get; }
    }
}
