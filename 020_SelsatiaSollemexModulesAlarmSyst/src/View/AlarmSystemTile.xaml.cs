/*
 * An alarm system tile that keeps its sort order in an attached int property. The constructor that
 * takes a view model seeds that property from the view model's SortIndex.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Interaction logic for AlarmSystemTile.xaml
    /// </summary>
    public partial class AlarmSystemTile : UserControl
    {
        #region [Attached Properties]

        /// <summary>
        /// With no metadata registered, a tile made through the parameterless constructor has
        /// SortIndexTile 0.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached(
            nameof(SortIndexTile),
            typeof(int),
            typeof(AlarmSystemTile)
        );

        #endregion

        #region C'tors

        public AlarmSystemTile()
        {
            InitializeComponent();
        }

        public AlarmSystemTile(IAlarmSystemTileViewModel tileViewModel)
        {
            // Both values are in place before InitializeComponent, so the XAML loads against the
            // given view model and sort index.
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
