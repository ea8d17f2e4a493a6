/*
 * Hosts the quick navigation view: the constructor sets the given view model as DataContext, then
 * loads the XAML.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System.Windows.Controls;

    using Selsatia.Sollemex.Core.Contracts.Navigation;

    public partial class QuickNavigation : UserControl
    {
        public QuickNavigation(IQuickNavigationViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
