/*
 * Builds a change-log item view-model collection from a read-only service-object collection.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    public interface IChangeLogItemViewModelCollectionFactory
    {
        IChangeLogItemViewModelCollection Create(IServiceObjectReadOnlyCollection models);  
    }
}
