/*
 * Code-behind for the license tile: sets the tile view model as DataContext and copies its
 * SortIndex into the SortIndexTile dependency property before the XAML loads.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Licensing.ViewModels;

namespace Selsatia.Sollemex.Core.Licensing.Views
{
    /// <summary>
    /// Interaction logic for LicenseTile.xaml
    /// </summary>
    public partial class LicenseTile
    {
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached(nameof(SortIndexTile), typeof(int), typeof(LicenseTile));

        public int SortIndexTile
        {
            get => (int)this.GetValue(SortIndexTileProperty);
            set => this.SetValue(SortIndexTileProperty, value);
        }
        /// <inheritdoc />
        public LicenseTile(ILicenseTileViewModel tileViewModel)
        {
            DataContext = tileViewModel;
            // A one-time copy; later changes to the view model's SortIndex do not reach the tile.
            SortIndexTile = tileViewModel.SortIndex;
            
            InitializeComponent();
        }
    }
}
