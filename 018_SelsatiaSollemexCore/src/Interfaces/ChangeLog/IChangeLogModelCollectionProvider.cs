/*
 * Supplies an observable collection of change-log items, so consumers can react as items are added
 * or removed.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    public interface IChangeLogModelCollectionProvider
    {
        IObservableCollection<IChangeLogItemModel> GetChangeLogCollection();
    }
}
