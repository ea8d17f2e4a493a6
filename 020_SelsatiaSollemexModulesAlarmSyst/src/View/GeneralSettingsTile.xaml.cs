/*
 * A general settings tile for the alarm system scope. Its sort order is read from
 * TileviewDefinition by name instead of from the view model, and it falls back to 6 when the tile
 * is built without one.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Interaction logic for GeneralSettingsTile.xaml
    /// </summary>
    public partial class GeneralSettingsTile : UserControl
    {
        #region [Attached Properties]

        /// <summary>
        /// The metadata default of 6 is what the parameterless constructor leaves in place.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached(
            nameof(SortIndexTile),
            typeof(int),
            typeof(GeneralSettingsTile),
            new PropertyMetadata(6)
        );

        #endregion

        #region C'tors

        public GeneralSettingsTile()
        {
            InitializeComponent();    
        }

        public GeneralSettingsTile(GeneralSettingsTileViewModel viewModel)
        {
            DataContext = viewModel;
            // The index is looked up by the fixed keys "GeneralSettings" and "AlarmSystemScope",
            // so the tile's position follows the shared tile definition.
            SortIndexTile = TileviewDefinition.GetSortindex("GeneralSettings", "AlarmSystemScope");
            InitializeComponent();
        }

        #endregion

        public int SortIndexTile
        {
            get => (int) GetValue(SortIndexTileProperty);
            set => SetValue(SortIndexTileProperty, value);
        }
    }
}
