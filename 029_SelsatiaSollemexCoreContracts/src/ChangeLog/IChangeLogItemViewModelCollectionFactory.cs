using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    /// <summary>
    /// Assemble change log viewmodels from a given collection of models
    /// </summary>
    public interface IChangeLogItemViewModelCollectionFactory
    {
        /// <summary>
        /// Builds the view model collection from the given models. The models are passed as an
        /// observable collection, not as a fixed list.
        /// </summary>
        IChangeLogItemViewModelCollection Create(IObservableCollection<IChangeLogItemModel> models);
    }
}
