/*
 * View for the message service list; the injected view model becomes the DataContext before the
 * XAML is initialized.
 */
using Selsatia.Sollemex.Core.Contracts;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui
{
    public partial class MessageServiceListView : UserControl
    {
        public MessageServiceListView(IMessageServiceViewModel viewModel)
        {
            this.DataContext = viewModel; 
            this.InitializeComponent();
        }
    }
}
