/*
 * Builds the observable collection of internal data point view models for one device. The
 * provider's model collection is wrapped in a ViewModelCollection that makes one view model per
 * model through the creator. An observer resolved from the generic factory is then attached and
 * given the model collection as its change source, the view model collection and the same creator.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Model;
using Autofac;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.InternalDataPoints
{
    public class InternalDataPointViewModelCollectionFactory : IInternalDataPointViewModelCollectionFactory
    {
        private readonly IGenericFactory context;
        private readonly IInternalChannelProvider internalChannelProvider;
        private readonly IViewModelCreator<IInternalDataPointModel, IInternalDataPointViewModel> internalDataPointViewModelCreator;

        public InternalDataPointViewModelCollectionFactory(IGenericFactory context, IInternalChannelProvider internalChannelProvider, IViewModelCreator<IInternalDataPointModel, IInternalDataPointViewModel> internalDataPointViewModelCreator)
        {
            this.context = context;
            this.internalChannelProvider = internalChannelProvider;
            this.internalDataPointViewModelCreator = internalDataPointViewModelCreator;
        }

        public SelsatiaObservableCollection<IInternalDataPointViewModel> Create(IDeviceModel deviceModel)
        {
            var serviceObjects = internalChannelProvider.GetDataPointCollection(deviceModel);
            // OfType keeps only IInternalDataPointModel items, so other entries get no view model.
            var collection = new ViewModelCollection<IInternalDataPointModel, IInternalDataPointViewModel>(serviceObjects.OfType<IInternalDataPointModel>(), internalDataPointViewModelCreator);

            // Autofac matches TypedParameters to constructor parameters by type. The model
            // collection goes in as the INotifyCollectionChanged source, the new view model
            // collection as the target, and the same creator is passed so added items are built
            // the same way.
            var observer = context.Create<ICollectionObserver<IInternalDataPointModel, IInternalDataPointViewModel>>(
                new TypedParameter(typeof(INotifyCollectionChanged), serviceObjects),
                new TypedParameter(typeof(ICollection<IInternalDataPointViewModel>), collection),
                new TypedParameter(typeof(IViewModelCreator<IInternalDataPointModel, IInternalDataPointViewModel>), internalDataPointViewModelCreator));
            // The observer is attached afterwards because it needs the finished collection as its
            // target.
            collection.SetObserver(observer);

            return collection;
        }
    }
}
