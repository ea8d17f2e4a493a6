namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Trades
{
    /// <summary>
    /// The trades tile of the project overview.
    /// </summary>
    public interface ITradeTileViewModel
    {
        /// <summary>
        /// Gets the position of the tile among the overview tiles.
        /// </summary>
        int SortIndex { get; }
    }
}
