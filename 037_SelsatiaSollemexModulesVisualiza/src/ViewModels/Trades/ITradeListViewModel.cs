using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Trades
{
    /// <summary>
    /// Defines a viewmodel which manages a list of trades.
    /// </summary>
    public interface ITradeListViewModel
    {
        /// <summary>
        /// The selected item of the trades.
        /// </summary>
        ITradeDisplayViewModel SelectedItem { get; set; }
        /// <summary>
        /// Gets/sets the currently displayed details viewmodel.
        /// </summary>
        ITradeViewModel SelectedDetailsViewModel { get; set; }

        /// <summary>
        /// Gets the list with all trade types to identify currently present trades.
        /// </summary>
        ListCollectionView TradeCollection { get; }
    }
}
