/*
 * Shows customer data bound to the injected view model, and Prism's sort hint "400" orders it
 * among the region's views.
 */
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Regions;
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    [ViewSortHint("400")]
    public partial class CustomerDataView : UserControl
    {
        public CustomerDataView(ICustomerDataViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
