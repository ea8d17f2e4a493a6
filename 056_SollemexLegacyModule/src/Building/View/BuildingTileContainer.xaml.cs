/*
 * Hosts the building tile container; the incarnator constructor first runs the parameterless one
 * to load the XAML, then sets the incarnator as the DataContext that bindings read from.
 */
using System.Windows.Controls;

using Sollemex.LegacyModule.Building.ViewModel;

namespace Sollemex.LegacyModule.Building.View
{
    /// <summary>
    /// Interaktionslogik für BuildingTileContainer.xaml
    /// </summary>
    public partial class BuildingTileContainer : UserControl
    {
        #region Constructor

        public BuildingTileContainer()
        {
            this.InitializeComponent();
        }

        public BuildingTileContainer( BuildingTileContainerViewModelIncarnator incarnator )
            : this()
        {
            this.DataContext = incarnator;
        }

        #endregion
    }
}
