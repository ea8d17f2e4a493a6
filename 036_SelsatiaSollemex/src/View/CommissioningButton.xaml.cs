/*
 * Code-behind for a button view bound to the injected commissioning view model. DataContext is set
 * before InitializeComponent, so bindings created while the markup loads already see the view
 * model.
 */
namespace Selsatia.Sollemex.View
{
    using System.Windows;
    using System.Windows.Controls;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal;

    /// <summary>
    /// Interaction logic for CommissioningButton.xaml
    /// </summary>
    public partial class CommissioningButton : UserControl
    {
        public CommissioningButton(IOpenedProjectCommissioningButtonViewModel commissioningButtonViewModel)
        {
            this.DataContext = commissioningButtonViewModel;
            this.InitializeComponent();
        }
    }
}
