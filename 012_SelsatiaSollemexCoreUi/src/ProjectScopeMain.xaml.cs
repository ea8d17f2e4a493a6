/*
 * Main project-scope view. Prism's sort hint "100" sets its position among the views in a region.
 */
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    /// Interaction logic for ProjectScopeMain.xaml
    /// </summary>
    [ViewSortHint("100")]
    public partial class ProjectScopeMain : UserControl
    {
        public ProjectScopeMain(IProjectScopeMainViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }

        /// <summary>
        /// Casts the DataContext back to the view model and asks it to update its view models. The
        /// cast throws if the DataContext has been replaced with another type.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((IProjectScopeMainViewModel)DataContext).UpdateViewModels();
        }
    }
}
