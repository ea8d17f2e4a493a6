namespace Sollemex.VisuModule.Editor.Views
{
    using System.Windows.Controls;

    using Sollemex.VisuModule.Editor.ViewModels;

    /// <summary>
    ///     Interaction logic for <see cref="BuildingDevicesContainerView" />.
    /// </summary>
    public partial class BuildingDevicesContainerView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="BuildingDevicesContainerView"/> class.
        /// </summary>
        public BuildingDevicesContainerView()
        {
            // Builds the named elements from the XAML; this must run before any of them is used.
            InitializeComponent();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BuildingDevicesContainerView"/> class.
        /// </summary>
        /// <param name="dataContext">
        ///     The data context.
        /// </param>
        public BuildingDevicesContainerView(BuildingDevicesContainerViewModelIncarnator dataContext)
            : this()
        {
            // Assigned after this() has loaded the XAML, so its bindings resolve against the
            // incarnator.
            DataContext = dataContext;
        }
    }
}
