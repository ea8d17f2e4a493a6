/*
 * Each registration returns the synchronizer, so calls chain from ObserveCollection through OnAdd
 * and OnRemove; OnClear returns void and so ends the chain, and the synchronizer is disposable.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints
{
    public interface IFlatListSynchronizer : IDisposable
    {
        IFlatListSynchronizer ObserveCollection(IObservableCollection<IServiceObject> collection);

        IFlatListSynchronizer OnAdd(Action<IEnumerable<IServiceObject>> add);

        IFlatListSynchronizer OnRemove(Action<IEnumerable<IServiceObject>> remove);

        void OnClear(Action removeViewModels);
    }
}
