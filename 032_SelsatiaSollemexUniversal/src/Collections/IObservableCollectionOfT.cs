using System.Collections.Generic;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Typed form of <see cref="IObservableCollection"/>.
    /// </summary>
    public interface IObservableCollection<out T> : IObservableCollection, IEnumerable<T>
    {
    }
}
