/*
 * Holds the tips-and-tricks entries as one list of view models.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
    public interface ITipsAndTricksListViewModel
    {
        IList<ITipsAndTricksViewModel> TipsAndTricks { get; }
    }
}
