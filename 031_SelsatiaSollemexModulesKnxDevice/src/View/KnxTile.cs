// Plain view written for the build: no XAML of the KNX tile came with this part. It shows its view model (tile name, icon, open command).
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
