/*
 * Hands out WPF's shared default collection view for a collection object, so callers can sort,
 * filter or group it.
 */
using System.ComponentModel;
using System.Windows.Data;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex
{
    public class CollectionViewProvider : ICollectionViewProvider
    {
        public ICollectionView GetDefaultView(object property)
        {
            return CollectionViewSource.GetDefaultView(property);
        }
    }
}
