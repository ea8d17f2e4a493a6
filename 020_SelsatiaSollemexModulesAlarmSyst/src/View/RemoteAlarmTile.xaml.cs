/*
 * Tile control for one remote alarm that uses its view model as the DataContext and copies its
 * sort index into the SortIndexTile dependency property.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules;

using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Tiles;
namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public partial class RemoteAlarmTile : UserControl
    {
        public RemoteAlarmTile(RemoteAlarmTileViewModel viewModel)
        {
            DataContext = viewModel;
            // Read from the view model once, before the XAML loads.
            SortIndexTile = viewModel.SortIndex;
            InitializeComponent();
        }

        #region Sorting

        public int SortIndexTile
        {
            get => (int) GetValue(SortIndexTileProperty);
            set => SetValue(SortIndexTileProperty, value);
        }

        /// <summary>
        /// Registered as an attached property on this type, with a default of 7 that reads return
        /// until a value is set.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(RemoteAlarmTile),
                new PropertyMetadata(7));

        #endregion
    }
}
