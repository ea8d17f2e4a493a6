namespace Sollemex.LegacyModule.Project.View
{
    using System.Windows;
    using System.Windows.Controls;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.CustomControls;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Sollemex.LegacyModule.Contracts.Project;

    /// <summary>
    /// Interaktionslogik für ProjectMasterData.xaml.
    /// This user control shows the master data of the project
    /// </summary>
    public partial class ProjectMasterData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectMasterData"/> class.
        /// </summary>
        public ProjectMasterData()
        {
            // Must run before any named element from the markup is touched; the chained
            // constructor relies on this order.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectMasterData"/> class.
        /// </summary>
        public ProjectMasterData(IViewModelIncarnator<IProjectViewModel, IDynamicModel> viewModelIncarnator) : this()
        {
            // DataContext is inherited, so the embedded settings view and both tab regions bind to
            // this incarnator unless they set their own.
            DataContext = viewModelIncarnator;
        }
    }
}
