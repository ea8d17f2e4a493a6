/*
 * Tile for the security areas list that carries a sort index as a dependency property, copied from
 * its view model when built with one.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Interaction logic for SecurityAreasTile.xaml
    /// </summary>
    public partial class SecurityAreasTile : UserControl
    {
        /// <summary>
        /// Registered with RegisterAttached but read and written through the instance wrapper
        /// below; as an int it reads 0 when the parameterless constructor leaves it unset.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(SecurityAreasTile));

        public int SortIndexTile
        {
            get => (int)GetValue(SortIndexTileProperty);
            set => SetValue(SortIndexTileProperty, value);
        }

        public SecurityAreasTile()
        {
            InitializeComponent();
        }

        public SecurityAreasTile(ISecurityAreasTileViewModel tileViewModel)
        {
            DataContext = tileViewModel;
            this.SortIndexTile = tileViewModel.SortIndex;
            InitializeComponent();
        }
    }
}
