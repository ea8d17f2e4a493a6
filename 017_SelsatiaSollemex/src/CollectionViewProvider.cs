/*
 * Returns WPF's shared default collection view for a source object through an injectable
 * interface.
 */
using System.ComponentModel;
using System.Windows.Data;

using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex {
    public class CollectionViewProvider : ICollectionViewProvider {
        public ICollectionView GetDefaultView(object property) {
            return CollectionViewSource.GetDefaultView(property);
        }
    }
}
