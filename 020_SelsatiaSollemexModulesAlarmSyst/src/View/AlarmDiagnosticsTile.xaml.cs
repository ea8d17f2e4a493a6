/*
 * A diagnostics tile whose sort order is held in an attached int property. When the tile is built
 * with a tile view model, the view model's SortIndex is copied into that property.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Interaction logic for AlarmDiagnosticsTile.xaml
    /// </summary>
    public partial class AlarmDiagnosticsTile : UserControl
    {
        #region [Attached Properties]

        /// <summary>
        /// No metadata is given, so a tile created with the parameterless constructor keeps the int
        /// default of 0.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached(
            nameof(SortIndexTile),
            typeof(int),
            typeof(AlarmDiagnosticsTile)
        );

        #endregion

        #region C'tors

        public AlarmDiagnosticsTile()
        {
            InitializeComponent();
        }

        public AlarmDiagnosticsTile(IAlarmDiagnosticsTileViewModel tileViewModel)
        {
            // DataContext and SortIndexTile are both assigned before InitializeComponent runs, so
            // the XAML is loaded with the view model already in place.
            DataContext = tileViewModel;
            SortIndexTile = tileViewModel.SortIndex;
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
