/*
 * Builds one flat observable list of data point view models for a device by walking its
 * sub-devices, then each sub-device's channels, then each channel's data points, all read through
 * a repository. At the channel and data point levels it registers handlers with a
 * FlatListSynchronizer bound to the caller's weak-event host, so later additions append view
 * models and removals or clears take them out. The sub-device collection is read once and is not
 * observed. Create is the entry point. Its repository serves only the initial walk, and each
 * channel addition opens its own repository. Every view model comes from a factory delegate that
 * closes over the constructor's services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Channels.Interfaces;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Collections;
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints
{
    public class DeviceDataPointFlatListViewModelProducer : IDeviceDataPointFlatListViewModelProducer
    {
        private readonly IDefinitionsUrnTransformer definitionsUrnTransformer;
        private readonly ISelectionProvider<IDeviceDataPointViewModel> selectionProvider;
        private readonly INavigationRequestPerformer navigatinoRequestPerformer;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Factory built in the constructor that captures the navigation, URN, selection, URN
        /// service and event aggregator dependencies, so callers pass only the four models;
        /// dataPointUrnService and eventAggregator are held nowhere else.
        /// </summary>
        private readonly Func<IDeviceModel, IDeviceModel, IChannelModel, IDeviceDataPointModel, IDeviceDataPointViewModel>
            createDeviceDataPointViewModel;
        public DeviceDataPointFlatListViewModelProducer(INavigationRequestPerformer navigatinoRequestPerformer,
            IDefinitionsUrnTransformer definitionsUrnTransformer, ISelectionProvider<IDeviceDataPointViewModel>
            selectionProvider, IRepositoryFactory repositoryFactory,
            IDataPointUrnService dataPointUrnService, IEventAggregator eventAggregator)
        {
            this.repositoryFactory = repositoryFactory;
            this.navigatinoRequestPerformer = navigatinoRequestPerformer;
            this.definitionsUrnTransformer = definitionsUrnTransformer;
            this.selectionProvider = selectionProvider;
            // Argument order is physical device, logical device, channel, data point;
            // AddDataPoints passes the outer device as physical and the sub-device as logical.
            createDeviceDataPointViewModel = (physicalDev, logicalDev, channelModel, dataPointModel) => 
                new DeviceDataPointViewModel(physicalDev, logicalDev, channelModel, dataPointModel, 
                    navigatinoRequestPerformer, definitionsUrnTransformer, selectionProvider, 
                    dataPointUrnService, eventAggregator);
        }

        /// <summary>
        /// The returned list is filled during the walk, and the same host is handed to every
        /// FlatListSynchronizer created for the channel and data point collections reached from
        /// deviceModel.
        /// </summary>
        public SelsatiaObservableCollection<IDeviceDataPointViewModel> Create(IDeviceModel deviceModel,
            IWeakEventListenerHost host)
        {
            var viewModels = new SelsatiaObservableCollection<IDeviceDataPointViewModel>();

            // The repository is disposed when Create returns; data points of channels added
            // afterwards are read through a repository created for each addition.
            using (var repository = repositoryFactory.CreateRepository())
            {
                //show datapoints from all SubDevices
                var subDeviceCollection = repository.GetChildCollection<IDeviceModel>(deviceModel, DeviceModel.Contains);
                AddDataPointsFromSubDeviceCollection(deviceModel, subDeviceCollection, repository,
                    viewModels,  host);
            }            
            return viewModels;
        }
        /// <summary>
        /// For each sub-device, reads its channels through the ChannelModel.Parent relation and
        /// passes them on together with the sub-device, which later becomes each view model's
        /// logical device.
        /// </summary>
        internal void AddDataPointsFromSubDeviceCollection(IDeviceModel physicalDeviceModel, 
            IEnumerable<IDeviceModel> subDeviceCollection, IRepository repository,            
            SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, 
            IWeakEventListenerHost host)
        {
            foreach (var subDevice in subDeviceCollection)
            {                
                var channelCollection = repository.GetChildCollection<IChannelModel>(subDevice, ChannelModel.Parent);
                
                //Add and Observe Channels of Subdevice
                AddDataPointsFromSubDevice(physicalDeviceModel, repository, viewModels, 
                    host, channelCollection, subDevice);                
            }
        }        
        /// <summary>
        /// Observation of the channel collection is registered first, and then the data points of
        /// the channels already present are added.
        /// </summary>
        internal void AddDataPointsFromSubDevice(IDeviceModel physicalDeviceModel, IRepository repository, 
            SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IWeakEventListenerHost host, 
            ModelCollection<IChannelModel> channelCollection, IDeviceModel subDevice)
        {            
            ObserveChannelCollection(physicalDeviceModel, viewModels, host, channelCollection, subDevice);

            //Add Datapoints from channel collection
            AddDataPointsFromChannelCollection(physicalDeviceModel, channelCollection, repository, viewModels,
                    subDevice, host);
        }
               
        /// <summary>
        /// The add handler opens a fresh repository because the one from Create is already disposed
        /// when it runs. Removal drops view models whose ChannelModel is one of the removed
        /// channels. A clear drops every view model whose LogicalDeviceModel is this sub-device.
        /// </summary>
        private void ObserveChannelCollection(IDeviceModel physicalDeviceModel,
           SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IWeakEventListenerHost host, 
           ModelCollection<IChannelModel> channelCollection, IDeviceModel subDevice)
        {
            // A new synchronizer is made for this one collection and disposed once its handlers
            // are registered.
            using (var synchronizer = new FlatListSynchronizer(host))
            {
                synchronizer.ObserveChannelCollection(channelCollection)                
                .OnAddChannel(newChannels =>
                {
                    using (var addRepository = repositoryFactory.CreateRepository())
                    {
                        AddDataPointsFromChannelCollection(physicalDeviceModel, newChannels, addRepository, viewModels,
                            subDevice, host);
                    }
                })
                .OnRemoveChannel(oldChannels => viewModels.Remove(GetViewModelsWithMatchingChannel(oldChannels, viewModels)))
                .OnClearChannelCollection(() => { viewModels.Remove(viewModels.Where(vm => vm.LogicalDeviceModel == subDevice).ToList()); });
            }
        }

        /// <summary>
        /// Matches by reference, because == on interface types compares references. For example,
        /// two deleted models that each have one view model yield two view models, and a deleted
        /// model with no view model adds nothing.
        /// </summary>
        private static IEnumerable<IDeviceDataPointViewModel> GetViewModelsWithMatchingModel(
            IEnumerable<IDataPointModel> models,
            IEnumerable<IDeviceDataPointViewModel> viewModels)
        {
            return models.SelectMany(model => viewModels.Where(vm => vm.Model == model));
        }

        /// <summary>
        /// Used both by the initial walk with Create's repository and by the channel-add handler
        /// with a short-lived repository. Each channel's data points are read through the
        /// DataPointModel.Parent relation.
        /// </summary>
        internal void AddDataPointsFromChannelCollection(IDeviceModel physicalDeviceModel, IEnumerable<IChannelModel> channelCollection,
            IRepository repository, SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IDeviceModel subDevice, IWeakEventListenerHost host)
        {
            foreach (var channelModel in channelCollection)
            {                
                var dataPointModels = repository.GetChildCollection<IDeviceDataPointModel>(channelModel, DataPointModel.Parent);
                
                AddDataPointsFromChannel(physicalDeviceModel, viewModels, subDevice, host, dataPointModels, channelModel);                
            }
        }
        /// <summary>
        /// Same order as at channel level: the data point collection's handlers are registered,
        /// then its current items become view models.
        /// </summary>
        internal void AddDataPointsFromChannel(IDeviceModel physicalDeviceModel, 
            SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IDeviceModel subDevice, 
            IWeakEventListenerHost host, ModelCollection<IDeviceDataPointModel> dataPointModels, 
            IChannelModel channelModel)
        {
            ObserveDataPointCollection(physicalDeviceModel, viewModels, subDevice, host, dataPointModels, channelModel);

            //Add DataPoint
            AddDataPoints(physicalDeviceModel, dataPointModels, viewModels, subDevice, channelModel);
        }                
        /// <summary>
        /// Added items pass through Cast, which throws if an item is not an IDeviceDataPointModel.
        /// Deleted models are matched by reference, and a clear removes every view model that
        /// belongs to this channel.
        /// </summary>
        private void ObserveDataPointCollection(IDeviceModel physicalDeviceModel, 
            SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IDeviceModel subDevice,
            IWeakEventListenerHost host, ModelCollection<IDeviceDataPointModel> dataPointModels, IChannelModel channelModel)
        {
                        
            using (var synchronizer = new FlatListSynchronizer(host))
            {
                synchronizer.ObserveDataPointModelCollection(dataPointModels)
                .OnAddDataPoint(
                    newItems => AddDataPoints(physicalDeviceModel, newItems.Cast<IDeviceDataPointModel>(), viewModels,
                        subDevice, channelModel))
                .OnRemoveDataPoint(deletedModels =>
                    viewModels.Remove(GetViewModelsWithMatchingModel(deletedModels, viewModels)))
                .OnClearDataPointCollection(() =>
                {
                    viewModels.Remove(viewModels.Where(vm => vm.ChannelModel == channelModel).ToList());
                });
            }            
        }

        /// <summary>
        /// Same reference-matching scheme as GetViewModelsWithMatchingModel, keyed on ChannelModel
        /// instead of Model.
        /// </summary>
        private static IEnumerable<IDeviceDataPointViewModel> GetViewModelsWithMatchingChannel(
            IEnumerable<IChannelModel> oldChannels,
            IEnumerable<IDeviceDataPointViewModel> viewModels)
        {
            return oldChannels.SelectMany(channel => viewModels.Where(vm => vm.ChannelModel == channel));
        }

        /// <summary>
        /// Select runs lazily while the collection's Add consumes it. For example, a channel with
        /// three data points yields three view models, all sharing the same physical device,
        /// sub-device and channel.
        /// </summary>
        private void AddDataPoints(IDeviceModel physicalDeviceModel, IEnumerable<IDeviceDataPointModel> dataPointModels,
            SelsatiaObservableCollection<IDeviceDataPointViewModel> targetViewModelCollection, IDeviceModel subDevice, IChannelModel channelModel)
        {
            targetViewModelCollection.Add(dataPointModels.Select(model => createDeviceDataPointViewModel(physicalDeviceModel, subDevice, channelModel, model)));
        }
    }
}
