/*
 * Code-behind for a user control whose second constructor chains to the parameterless one, so the
 * XAML is loaded before the supplied view-model incarnator is assigned as the data context.
 */
namespace Sollemex.LegacyModule.Project.View
{
    using System.Windows;
    using System.Windows.Controls;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>
    /// Interaction logic for ProjectScopeMain.xaml
    /// </summary>
    public partial class ProjectScopeMain
    {
        public ProjectScopeMain()
        {
            InitializeComponent();
        }

        public ProjectScopeMain(IViewModelIncarnator<IProjectScopeMainViewModel, IDynamicModel> projectScopeViewModel) : this()
        {
            // The incarnator object itself becomes the data context, so the XAML bindings resolve
            // against it.
            DataContext = projectScopeViewModel;
        }
    }
}
