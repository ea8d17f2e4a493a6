using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Live list of the source items that pass a filter, implemented by FilteredCollection.
    /// </summary>
    public interface IFilteredCollection<T> : IList<T>, IObservableCollection<T>
    {
        void SetObserver(ICollectionObserver observer);

        void Unregister();

        void Initialize();

        void Refresh(T changedItem);

        void Refresh();

        void ChangeContext(IObservableCollection sourceItems);
    }
}
