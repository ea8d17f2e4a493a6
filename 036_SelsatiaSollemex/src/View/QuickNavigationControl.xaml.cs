/*
 * Code-behind that binds the quick navigation view to its injected view model, setting DataContext
 * before the markup is loaded.
 */
namespace Selsatia.Sollemex.View
{
    using System.Windows.Controls;
    using Selsatia.Sollemex.Core.Contracts.Navigation;

    /// <summary>
    /// Interaction logic for QuickNavigationControl.xaml
    /// </summary>
    public partial class QuickNavigationControl : UserControl
    {
        public QuickNavigationControl(IQuickNavigationViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
