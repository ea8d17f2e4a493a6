/*
 * A view whose layout and behaviour are defined entirely in its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Modules.Visualization.Views.Trades
{
    public partial class TradeDetailsView : UserControl
    {
        public TradeDetailsView()
        {
            InitializeComponent();
        }
    }
}
