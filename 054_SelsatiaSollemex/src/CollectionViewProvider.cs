/*
 * Hands out WPF's shared default collection view for a source object to callers that depend on the
 * provider interface.
 */
using System.ComponentModel;
using System.Windows.Data;
using Selsatia.Sollemex.Universal.DependencyInjection;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex
{
    [Module]
    public class CollectionViewProvider : ICollectionViewProvider
    {
        public ICollectionView GetDefaultView(object property)
        {
            return CollectionViewSource.GetDefaultView(property);
        }
    }
}
