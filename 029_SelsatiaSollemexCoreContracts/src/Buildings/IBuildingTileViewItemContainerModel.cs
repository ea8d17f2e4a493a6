namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    /// <summary>
    /// A model that is shown as a tile in a location of the building view.
    /// </summary>
    public interface IBuildingTileViewItemContainerModel
    {
    }
}
