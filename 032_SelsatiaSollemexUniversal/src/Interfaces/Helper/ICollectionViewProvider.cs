/*
 * Supplies the default ICollectionView for a given collection object, so a view model can sort or
 * filter that collection.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface ICollectionViewProvider
    {
        ICollectionView GetDefaultView(object property);
    }
}
