/*
 * Code-behind of the settings item view: it receives the settings view model through its
 * constructor and uses it as DataContext, while ViewSortHint orders it among Prism region views.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views
{
    using System.Windows.Controls;

    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

    using Prism.Regions;

    [ViewSortHint("300")]
    public partial class FunctionalChannelsSettingsItemControl : UserControl
    {
        public FunctionalChannelsSettingsItemControl(IFunctionalChannelsSettingsViewModel viewModel)
        {
            // Set before InitializeComponent, so bindings created from the XAML already see the
            // view model.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
