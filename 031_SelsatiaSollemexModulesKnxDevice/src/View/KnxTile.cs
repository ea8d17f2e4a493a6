// Plainest form of the KNX tile (its markup is not in the sources). It shows its view model (tile name, icon, open command).
namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// The KNX tile of the project dashboard (region "ProjectTilesRegion").
    /// </summary>
    public class KnxTile : UserControl
    {
        public KnxTile(IKnxTileViewModel viewModel)
        {
            this.DataContext = viewModel;
        }
    }
}
