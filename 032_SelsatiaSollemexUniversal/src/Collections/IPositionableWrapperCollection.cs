using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// The positionable items of a source collection, kept in step with it.
    /// </summary>
    public interface IPositionableWrapperCollection : IList<IPositionable>, IObservableCollection, IDetachable
    {
    }
}
