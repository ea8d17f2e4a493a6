using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Commissioning wants to sort using the <see cref="SortIndex"/> of <see cref="IStructureItem"/>s in buildings and locations.
    /// There is no way to query such objects by id in locations.
    /// To provide a generic way to query such objects we use this interface.
    /// Objects that implement this interface must provide a gateway to seek them.
    /// According to this project approach this an implementation detail and no parts of the interface.
    /// Such access primarily focus on update operations i.e. changing the sort index.
    /// In order to provide objects to sort we need a way to query objects in a location by sorting. For this, use:
    /// <see cref="ISortingSnapshotService"/>
    /// </summary>
    public interface ISortableLocatableItem
    {
        /// <summary>
        /// Identifies the object so that its sort index can be updated later.
        /// </summary>
        string ObjectId { get; }
        /// <summary>
        /// Sort index used by commissioning to order items in buildings and locations.
        /// </summary>
        ISmartIndex SortIndex { get; }
    }
}
