/*
 * Assigns the given view model as DataContext, then loads the XAML through InitializeComponent.
 */
namespace Selsatia.Sollemex.View
{
    using Core.Commissioning;

    public partial class CommissioningButton
    {
        public CommissioningButton(OpenedProjectCommissioningButtonViewModel commissioningButtonViewModel)
        {
            this.DataContext = commissioningButtonViewModel;
            this.InitializeComponent();
        }
    }
}
