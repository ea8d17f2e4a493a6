using System.Collections.Generic;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Exposes the current selection as a mutable collection of T.
    /// </summary>
    public interface ISelectedItemsProvider<T>
    {
        ICollection<T> SelectedItems { get; }
    }
}
