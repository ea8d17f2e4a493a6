/*
 * Builds the view object for a tile view model at a given sort position.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ITileViewFactory
    {
        object Create(TileViewModel tileViewModel, int sortIndex);
    }
}
