/*
 * Hosts the trade list with its view model as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Modules.Visualization.ViewModels.Trades;

namespace Selsatia.Sollemex.Modules.Visualization.Views.Trades
{
    public partial class TradeListView : UserControl
    {
        public TradeListView(ITradeListViewModel viewModel)
        {
            // Set before InitializeComponent, so XAML bindings resolve against the view model
            // right away.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
