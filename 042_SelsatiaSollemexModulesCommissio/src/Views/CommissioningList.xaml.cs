/*
 * Shows the commissioning list and binds it to the injected view model by making it the
 * DataContext once the XAML is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Modules.Commissioning.Views
{
    /// <summary>
    /// Interaction logic for CommissioningList.xaml
    /// </summary>
    public partial class CommissioningList : UserControl
    {
        public CommissioningList(ICommissioningListViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
