using System.Collections;
using System.Collections.Specialized;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// A sequence that tells its listeners when items are added or removed.
    /// </summary>
    public interface IObservableCollection : IEnumerable, INotifyCollectionChanged
    {
    }
}
