/*
 * Settings tile whose sort position comes from a tile-view definition lookup. The view-model
 * constructor binds the view model and reads the index before loading the markup. The
 * parameterless constructor leaves SortIndexTile at the property's registered default of 6.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public partial class AlertSettingsTile
    {
        public AlertSettingsTile()
        {
            InitializeComponent();
        }

        public AlertSettingsTile(AlertSettingsTileViewModel viewModel)
        {
            DataContext = viewModel;

            // Assigned before InitializeComponent, so markup bound to SortIndexTile sees the
            // looked-up value at load time.
            SortIndexTile = TileviewDefinition.GetSortindex("AlertSettings", "AlarmSystemScope");

            InitializeComponent();
        }

        /// <summary>
        /// Registered as attached but read and written here through the instance wrapper below; an
        /// unset value reads as 6.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
        DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(AlertSettingsTile), new PropertyMetadata(6));
        public int SortIndexTile
        {
            get { return (int) GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }
    }
}
