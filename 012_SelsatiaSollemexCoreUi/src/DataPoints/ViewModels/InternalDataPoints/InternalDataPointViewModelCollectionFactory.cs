/*
 * Builds the observable view model collection for a device's internal data points. It fetches the
 * internal data point models from the internal channel provider and wraps them in a
 * ViewModelCollection that creates a view model per model. It then resolves a collection observer
 * that keeps that wrapper in step with later changes to the model collection.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Autofac;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints
{
    public class InternalDataPointViewModelCollectionFactory : IInternalDataPointViewModelCollectionFactory
    {
        private readonly IGenericFactory context;
        private readonly IInternalChannelProvider internalChannelProvider;
        private readonly IViewModelCreator<IInternalDataPointModel, IInternalDataPointViewModel>
            internalDataPointViewModelCreator;

        public InternalDataPointViewModelCollectionFactory(
            IGenericFactory context,
            IInternalChannelProvider internalChannelProvider,
            IViewModelCreator<IInternalDataPointModel, IInternalDataPointViewModel> internalDataPointViewModelCreator)
        {
            this.context = context;
            this.internalChannelProvider = internalChannelProvider;
            this.internalDataPointViewModelCreator = internalDataPointViewModelCreator;
        }

        public SelsatiaObservableCollection<IInternalDataPointViewModel> Create(IPhysicalDeviceModel deviceModel)
        {
            var internalDataPointModelCollection =
                internalChannelProvider.GetDataPointCollection<IInternalDataPointModel>(deviceModel) as
                    IObservableCollection<IInternalDataPointModel>;
            // A null result, or one that is not an IObservableCollection, yields an empty
            // collection that is not connected to any source.
            if (internalDataPointModelCollection == null)
            {
                return new SelsatiaObservableCollection<IInternalDataPointViewModel>();
            }
            var dataPointViewModelCollection =
                new Contracts.ViewModelCollection<IInternalDataPointModel, IInternalDataPointViewModel>(
                    internalDataPointModelCollection,
                    internalDataPointViewModelCreator);

            // Autofac matches each TypedParameter to the observer's constructor parameters by
            // type. The model collection is the source of change events, the view model collection
            // is the target, and the creator makes view models for new items.
            var dataPointViewModelObserver = context.Create<ICollectionObserver<IInternalDataPointModel, IInternalDataPointViewModel>>(
                new TypedParameter(typeof (INotifyCollectionChanged), internalDataPointModelCollection),
                new TypedParameter(typeof (ICollection<IInternalDataPointViewModel>), dataPointViewModelCollection),
                new TypedParameter(typeof (IViewModelCreator<IInternalDataPointModel, IInternalDataPointViewModel>),
                    internalDataPointViewModelCreator)
                );

            // The observer can only be resolved after the collection exists, because it takes the
            // collection as a parameter. It is then handed to the collection through SetObserver.
            dataPointViewModelCollection.SetObserver(dataPointViewModelObserver);
            return dataPointViewModelCollection;
        }
    }
}
