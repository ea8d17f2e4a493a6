/*
 * Builds the data point view model collection for a physical device. The channel provider supplies
 * the device's data point models, and an empty collection is returned unless they come as an
 * observable collection. Otherwise, view models for the current models are created inside a
 * disposable scope from the buffering delegate. Next, a collection observer is resolved from the
 * repository with the source, the target and the creator as typed parameters, then attached. The
 * fill has to come before the observer is attached, so later source changes reach the finished
 * collection.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    public class KnxDataPointViewModelCollectionFactory : IKnxDataPointViewModelCollectionFactory
    {
        /// <summary>
        /// The injected factory is kept under its creator interface, and this is the one creator
        /// passed to both the collection and the observer.
        /// </summary>
        readonly IViewModelCreator<IKnxDataPointModel, IKnxDataPointViewModel> knxDataPointViewModelCreator;
        readonly IInternalModelIoCRepository context;
        private readonly Func<IServiceObjectRegistrationBuffering> serviceObjectRegistrationBufferingCreator;
        private readonly IKnxGaChannelProvider channelProvider;

        public KnxDataPointViewModelCollectionFactory(IKnxDataPointViewModelFactory knxDataPointViewModelFactory,
            IInternalModelIoCRepository context,
            Func<IServiceObjectRegistrationBuffering> serviceObjectRegistrationBufferingCreator,
            IKnxGaChannelProvider channelProvider)
        {
            knxDataPointViewModelCreator = knxDataPointViewModelFactory;
            this.context = context;
            this.serviceObjectRegistrationBufferingCreator = serviceObjectRegistrationBufferingCreator;
            this.channelProvider = channelProvider;
        }

        public SelsatiaObservableCollection<IKnxDataPointViewModel> CreateDataPointViewModelCollection(
            IPhysicalDeviceModel deviceModel)
        {
            // The type pattern also fails on null, so a provider returning nothing gives an empty
            // collection, not an exception.
            if (!(channelProvider.GetDataPointCollection<IKnxDataPointModel>(deviceModel) is IObservableCollection<IKnxDataPointModel>
                  dataPointModels))
                return new SelsatiaObservableCollection<IKnxDataPointViewModel>();

            // The private overload returns ViewModelCollection, so this return relies on it
            // converting implicitly to SelsatiaObservableCollection.
            return CreateDataPointViewModelCollection(dataPointModels, deviceModel);
        }


        Core.Contracts.ViewModelCollection<IKnxDataPointModel, IKnxDataPointViewModel> CreateDataPointViewModelCollection(
            IObservableCollection<IKnxDataPointModel> dataPointModels,
            IPhysicalDeviceModel deviceModel)
        {
            Core.Contracts.ViewModelCollection<IKnxDataPointModel, IKnxDataPointViewModel> resultCollection;
            // Each call makes a fresh scope. It wraps only the initial creation and is disposed
            // before the observer exists, so view models created later by the observer fall
            // outside it.
            using (serviceObjectRegistrationBufferingCreator())
            {
                resultCollection =
                    new Core.Contracts.ViewModelCollection<IKnxDataPointModel, IKnxDataPointViewModel>(dataPointModels.OfType<IKnxDataPointModel>(), knxDataPointViewModelCreator);
            }

            // Autofac's TypedParameter matches constructor parameters by declared type. The source
            // is therefore supplied as INotifyCollectionChanged, the result as ICollection of view
            // models, and the creator by its interface type.
            var observer = context.Resolve<ICollectionObserver<IKnxDataPointModel, IKnxDataPointViewModel>>(
                new TypedParameter(typeof(INotifyCollectionChanged), dataPointModels),
                new TypedParameter(typeof(System.Collections.Generic.ICollection<IKnxDataPointViewModel>),
                    resultCollection),
                new TypedParameter(typeof(IViewModelCreator<IKnxDataPointModel, IKnxDataPointViewModel>),
                    knxDataPointViewModelCreator));
            resultCollection.SetObserver(observer);
            return resultCollection;
        }
    }
}
