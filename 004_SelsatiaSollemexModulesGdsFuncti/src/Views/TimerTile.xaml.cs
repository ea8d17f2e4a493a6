/*
 * Code-behind for the timer tile, storing a SortIndexTile in a dependency property. Constructing
 * the tile from a view model binds it as the DataContext and copies the view model's sort index.
 */
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views
{
    /// <summary>
    /// Interaction logic for TimerTile.xaml
    /// </summary>
    public partial class TimerTile : UserControl
    {
        /// <summary>
        /// This is an attached registration exposed through an instance wrapper. It reads 0 until
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached(nameof(SortIndexTile), typeof(int), typeof(TimerTile));

        public int SortIndexTile
        {
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }

        public TimerTile()
        {
            InitializeComponent();
        }

        public TimerTile(ITimerTileViewModel tileViewModel)
        {
            // Both assignments happen before InitializeComponent, so the XAML sees the view model
            // and the sort index already set. The index is copied once and does not follow the
            // view model afterwards.
            DataContext = tileViewModel;
            SortIndexTile = tileViewModel.SortIndex;
            InitializeComponent();
        }
    }
}
