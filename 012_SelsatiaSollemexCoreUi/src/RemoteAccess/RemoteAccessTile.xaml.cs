/*
 * Tile control that shows the remote access view model and carries a sort position for the tile
 * view.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.RemoteAccess.ViewModel;
namespace Selsatia.Sollemex.Core.Ui.RemoteAccess {
    /// <summary>
    /// Interaction logic for RemoteAccessTile.xaml 
    /// </summary>
    public partial class RemoteAccessTile : UserControl{
        /// <summary>
        /// Registered as an attached property but read and written through the SortIndexTile
        /// wrapper on this control.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = 
            DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(RemoteAccessTile));

        public int SortIndexTile
        {
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }

        public RemoteAccessTile(IRemoteAccessTileViewModel viewModel){
            DataContext = viewModel;
            // The sort position is looked up under the key RemoteAccess before the XAML content is
            // loaded.
            SortIndexTile = TileviewDefinition.GetSortindex("RemoteAccess", "");
            InitializeComponent();
        }
    }
}
