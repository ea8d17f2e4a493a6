using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Collections
{
    /// <summary>
    /// An observable collection holding the items of a source collection that pass a filter.
    /// </summary>
    public interface ISelsatiaAdvancedFilteredObservableCollection<TItem> : IObservableCollection<TItem>
    {
    }
}
