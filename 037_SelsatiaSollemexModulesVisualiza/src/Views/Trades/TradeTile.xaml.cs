/*
 * A trade tile bound to its view model, which exposes the view model's sort index as an attached
 * property.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.Visualization.ViewModels.Trades;

namespace Selsatia.Sollemex.Modules.Visualization.Views.Trades
{
    public partial class TradeTile
    {
        /// <summary>
        /// Registered as attached so the index can also be set on other elements; the wrapper
        /// property below reads it from this tile.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(TradeTile));

        public TradeTile(ITradeTileViewModel tradeTileViewModel, ITileviewDefinition tileviewDefinition)
        {
            DataContext = tradeTileViewModel;
            // Copied once, so later changes to the view model's SortIndex do not reach the tile.
            SortIndexTile = tradeTileViewModel.SortIndex;
            InitializeComponent();
        }

        public int SortIndexTile
        {
            get => (int)GetValue(SortIndexTileProperty);
            set => SetValue(SortIndexTileProperty, value);
        }
    }
}
