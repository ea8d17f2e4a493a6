/*
 * Shows a window bound to the given feature toggle list view model, which supplies everything the
 * XAML binds to.
 */
namespace Selsatia.Sollemex.Core.Ui.Common
{
    using System.Windows.Controls;

    using Selsatia.Sollemex.CustomControls;

    using Telerik.Windows.Controls;

    public partial class FeatureToggleList
    {
        public FeatureToggleList(IFeatureToggleListViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
