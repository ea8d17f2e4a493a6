/*
 * Code-behind for the scenes tile, holding a SortIndexTile value in a dependency property. The
 * view-model constructor sets the DataContext and copies the view model's sort index once.
 */
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views
{
    /// <summary>
    /// Interaction logic for ScenesTile.xaml
    /// </summary>
    public partial class ScenesTile : UserControl
    {

        /// <summary>
        /// Registered as attached but used through the instance wrapper below. It defaults to 0
        /// when never set.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached(nameof(SortIndexTile), typeof(int), typeof(ScenesTile));

        public int SortIndexTile
        {
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }

        public ScenesTile()
        {
            InitializeComponent();
        }
        
        public ScenesTile(IScenesTileViewModel tileViewModel)
        {
            DataContext = tileViewModel;
            // This copies the value only at construction, so later changes to the view model's
            // SortIndex are not reflected here.
            SortIndexTile = tileViewModel.SortIndex;
            InitializeComponent();
        }
    }
}
