/*
 * Commissioning popup control; the parameterless constructor leaves its DataContext to the host,
 * while the other binds the given commissioning view model.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Commissioning.ViewModels;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.Views
{
    /// <summary>
    /// Interaction logic for RowBasedCommissioningPopup.xaml.
    /// </summary>
    internal partial class RowBasedCommissioningPopup : UserControl, ICommissioningPopup
    {
        public RowBasedCommissioningPopup()
        {
            this.InitializeComponent();
        }

        public RowBasedCommissioningPopup(CommissioningViewModel viewModel)
        {
            // Set before InitializeComponent, so the XAML elements are created with this
            // DataContext already in place.
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
