/*
 * Update button control; its DataContext is the released-updates view model, set before the XAML
 * initializes.
 */
using Selsatia.Sollemex.Core.Ui.Releases;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    /// Interaction logic for UpdateButton.xaml
    /// </summary>
    public partial class UpdateButton : UserControl
    {
        public UpdateButton(IReleasedUpdatesViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
