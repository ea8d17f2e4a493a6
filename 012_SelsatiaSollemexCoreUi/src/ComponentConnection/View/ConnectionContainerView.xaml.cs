/*
 * Hosts the connection container view and makes the injected incarnator its data context, so every
 * XAML binding in the view resolves against that object.
 */
using Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.View
{
    public partial class ConnectionContainerView : UserControl
    {
        public ConnectionContainerView(ConnectionContainerViewModelIncarnator<IConnectionContainerViewModel> connectionContainerViewModelIncarnator)
        {
            InitializeComponent();

            this.DataContext = connectionContainerViewModelIncarnator;
        }
    }
}
