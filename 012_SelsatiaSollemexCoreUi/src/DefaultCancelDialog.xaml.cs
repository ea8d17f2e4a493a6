/*
 * Code-behind for a dialog window: the view model it receives becomes the DataContext before the
 * XAML loads, so bindings resolve against it.
 */
using System.Windows;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    /// Interaction logic for DefaultCancelDialog.xaml
    /// </summary>
    public partial class DefaultCancelDialog : SelsatiaWindow
    {
        public DefaultCancelDialog(IDefaultCancelDialogViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
