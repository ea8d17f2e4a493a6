/*
 * Code-behind for a Prism region view that shows the project password settings through the
 * injected view model; the sort hint orders it among its region's views.
 */
using System.Windows.Controls;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// Interaction logic for ProjectPasswordSettingsView.xaml
    /// </summary>
    [ViewSortHint("500")]
    public partial class ProjectPasswordSettingsView : UserControl
    {
        public ProjectPasswordSettingsView(IProjectPasswordSettingsViewModel viewModel)
        {
            // Set before InitializeComponent so bindings resolve against the view model from the
            // start.
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
