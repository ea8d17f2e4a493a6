namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Ordering of tiles.
    /// </summary>
    public interface ITileviewDefinition
    {
        /// <summary>
        /// Returns the sort index for the given type and parenttile.
        /// </summary>
        /// <param name="tileType">The type of the tile.</param>
        /// <param name="parentTile"></param>
        /// <returns>Index used in sorting</returns>
        int GetSortIndex(string tileType, string parentTile = "");
    }
}
