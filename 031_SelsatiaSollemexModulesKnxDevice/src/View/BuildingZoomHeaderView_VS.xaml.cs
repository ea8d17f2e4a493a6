/*
 * A WPF user control whose XAML bindings use the view-model incarnator passed to its constructor
 * as their data context.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    public partial class BuildingZoomHeaderView : UserControl
    {
        public BuildingZoomHeaderView(IViewModelIncarnator<Interfaces.IBuildingZoomHeaderViewModel, ConfigurationServiceClient.Contracts.IServiceObject> incarnator)
        {
            // This is set before InitializeComponent, so elements built from the XAML inherit this
            // context as they are created.
            DataContext = incarnator;
            InitializeComponent();
        }
    }
}
