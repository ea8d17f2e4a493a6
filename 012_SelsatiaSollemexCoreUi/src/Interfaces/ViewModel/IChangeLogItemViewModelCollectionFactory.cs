/*
 * Builds a change log item view model collection from an observable collection of change log item
 * models; its single Create method is the whole contract.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IChangeLogItemViewModelCollectionFactory
    {
        IChangeLogItemViewModelCollection Create(IObservableCollection<IChangeLogItemModel> models);
    }
}
