/*
 * A WPF user control that can be built with no data context or with a given incarnator object as
 * its data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public partial class BuildingZoomView : UserControl, IBuildingZoomView
    {
        /// <summary>
        /// Leaves DataContext unset, so the control inherits its parent's context unless one is
        /// assigned later.
        /// </summary>
        public BuildingZoomView()
        {
            InitializeComponent();
        }

        public BuildingZoomView(BuildingZoomViewModelIncarnator buildingZoomIncarnator)
        {
            // Assigned before InitializeComponent, so the XAML's elements inherit it as they are
            // created.
            DataContext = buildingZoomIncarnator;
            InitializeComponent();
        }
    }
}
