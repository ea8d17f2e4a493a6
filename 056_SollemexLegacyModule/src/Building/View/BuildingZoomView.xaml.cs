/*
 * Hosts the building zoom view; the incarnator constructor chains to the parameterless one so the
 * XAML exists before the incarnator becomes the DataContext.
 */
using System.Windows.Controls;

using Sollemex.LegacyModule.Building.ViewModel;

namespace Sollemex.LegacyModule.Building.View
{
    /// <summary>
    /// Interaction logic for BuildingZoomView.xaml
    /// </summary>
    public partial class BuildingZoomView : UserControl, IBuildingZoomView
    {
        public BuildingZoomView()
        {
            this.InitializeComponent();
        }

        public BuildingZoomView( BuildingZoomViewModelIncarnator buildingZoomIncarnator )
            : this()
        {
            this.DataContext = buildingZoomIncarnator;
        }
    }
}
