namespace Sollemex.LegacyModule.Project.View
{
    using System.Windows;
    using System.Windows.Controls;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.CustomControls;
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>
    /// Interaktionslogik für OpenedProject.xaml.
    /// This user control is the root user control for the project opened in the configuration module
    /// </summary>
    public partial class OpenedProject
    {
        /// <summary>
        /// Parameterless constructor for the XAML designer and markup; it leaves DataContext unset,
        /// so bindings stay empty until one is assigned.
        /// </summary>
        public OpenedProject()
        {
            InitializeComponent();
        }

        public OpenedProject(IViewModelIncarnator<IOpenedProjectViewModel, IDynamicModel> projectViewModelIncarnator) : this()
        {
            // The incarnator itself, not a view model it produces, becomes the DataContext, so
            // bindings in the markup resolve against it.
            DataContext = projectViewModelIncarnator;
        }
    }
}
