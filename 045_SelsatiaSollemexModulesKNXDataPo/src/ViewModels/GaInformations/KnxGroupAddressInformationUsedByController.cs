/*
 * Keeps each group address view model's list of corresponding data point ids in step with the KNX
 * data points that use that address. The constructor subscribes to the physical device collection
 * and to the view model collection. When devices or view models are added, each device's data
 * point collection is fetched, stored in a device map and observed once, and each KNX point's id
 * is added to the view model of every address it uses. Address changes on a point clear and
 * reassign its id, and removed points, removed devices or a reset device collection clear ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations
{
    public class KnxGroupAddressInformationUsedByController : IWeakEventListenerHost
    {
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IKnxGaChannelProvider knxGaChannelProvider;
        private readonly IDictionary<IPhysicalDeviceModel, IObservableCollection> deviceToKnxGaDataPointCollectionMap = new Dictionary<IPhysicalDeviceModel, IObservableCollection>();
        private readonly IGroupAddressInformationViewModelCollection knxGroupAddressViewModelCollection;
        private readonly IList<PropertyObserver<IKnxDataPointModel>> propertyChangedObservers = new List<PropertyObserver<IKnxDataPointModel>>();

        /// <summary>
        /// The collection observers created below are registered against this host through
        /// Register(this).
        /// </summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public KnxGroupAddressInformationUsedByController(IKnxGaChannelProvider knxGaChannelProvider,
            IDevicesCollectionProvider allDevicesCollectionProvider, IGroupAddressInformationViewModelCollection knxGroupAddressViewModelCollection)
        {
            // Only this dependency is null-checked.
            if (knxGroupAddressViewModelCollection == null) { throw new ArgumentException("knxGroupAddressViewModelCollection"); }
            this.knxGroupAddressViewModelCollection = knxGroupAddressViewModelCollection;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.knxGaChannelProvider = knxGaChannelProvider;
            // Subscriptions are set up here, but no usage is assigned until CheckGroupAddressUsage
            // runs or one of the observed collections gains items.
            ObserveDeviceCollection(allDevicesCollectionProvider.GetAllPhysicalDevices());
            ObserveGroupAddressInformationViewModelCollection();
        }

        /// <summary>
        /// Rescans every device and adds each KNX point's id again to the view models of all its
        /// current addresses.
        /// </summary>
        public void CheckGroupAddressUsage()
        {
            foreach (IPhysicalDeviceModel d in allDevicesCollectionProvider.GetAllPhysicalDevices())
            {
                AddGroupAddressUsage(d);
            }
        }

        private void ObserveDeviceCollection(IObservableCollection<IPhysicalDeviceModel> allDevices)
        {
            new CollectionObserverFactory().Observe(allDevices).OnChangeDo(HandleDeviceCollectionChanged).Register(this);
        }

        private void ObserveGroupAddressInformationViewModelCollection()
        {
            new CollectionObserverFactory().Observe(knxGroupAddressViewModelCollection).OnChangeDo(HandleGroupAddressInformationCollectionChanged).Register(this);
        }

        private void HandleGroupAddressInformationCollectionChanged(NotifyCollectionChangedEventArgs obj)
        {
            // Any added view model triggers a full rescan, because existing data points may
            // already use the new address; other actions are ignored.
            if (obj.Action == NotifyCollectionChangedAction.Add)
            {
                CheckGroupAddressUsage();
            }
        }

        private void AddGroupAddressUsage(IPhysicalDeviceModel deviceModel)
        {
            // If the provider's collection is null or not observable, the device is skipped and
            // never entered in the map.
            var knxGaDataPoints = knxGaChannelProvider.GetDataPointCollection<IDataPointModel>(deviceModel) as IObservableCollection<IDataPointModel>;

            if (knxGaDataPoints == null)
            {
                return;
            }

            ObserveDevice(deviceModel, knxGaDataPoints);

            knxGaDataPoints.OfType<IKnxDataPointModel>().Foreach(AssignGroupAddressInformationViewModels);
        }

        private void ObserveDevice(IPhysicalDeviceModel deviceModel, IObservableCollection<IDataPointModel> knxGaDataPoints)
        {
            // The map guard keeps a rescan from subscribing to the same device's data points a
            // second time.
            if (!deviceToKnxGaDataPointCollectionMap.ContainsKey(deviceModel))
            {
                deviceToKnxGaDataPointCollectionMap.Add(deviceModel, knxGaDataPoints);
                knxGaDataPoints.OfType<IKnxDataPointModel>().Foreach(ObserveDataPoint);
                ObserveDataPointCollection(knxGaDataPoints);
            }
        }

        private void ObserveDataPoint(IKnxDataPointModel knxGaDataPoint)
        {
            // The observers use weak property-changed managers, and this list holds a reference to
            // each one. Write and read address changes, and any change to the listener collection,
            // all lead to UpdateGroupAddressUsage.
            propertyChangedObservers.Add(new PropertyObserverFactory(new WeakPropertyChangedEventManagerProvider())
                .Create(knxGaDataPoint, () => knxGaDataPoint.WriteGroupAddress, UpdateGroupAddressUsage));

            propertyChangedObservers.Add(new PropertyObserverFactory(new WeakPropertyChangedEventManagerProvider())
                .Create(knxGaDataPoint, () => knxGaDataPoint.ReadGroupAddress, UpdateGroupAddressUsage));

            new CollectionObserverFactory().Observe(knxGaDataPoint.ListenerGroupAddressCollection)
                .OnChangeDo(_ => UpdateGroupAddressUsage(knxGaDataPoint)).Register(this);
        }

        private void ObserveDataPointCollection(INotifyCollectionChanged knxGaDataPoints)
        {
            new CollectionObserverFactory().Observe(knxGaDataPoints).OnChangeDo(HandleDataPointCollectionChange).Register(this);
        }

        private void AssignGroupAddressInformationViewModels(IKnxDataPointModel knxDataPointModel)
        {
            // Each value from GetAllGroupAddressValues is matched separately, so a point using
            // three addresses is added to up to three view models.
            knxDataPointModel.GetAllGroupAddressValues().Foreach(groupAddressValue => AssignGroupAddress(knxDataPointModel, groupAddressValue));
        }

        private void AssignGroupAddress(IKnxDataPointModel knxDataPointModel, ushort groupAddressValue)
        {
            // Addresses with no matching view model are skipped.
            IGroupAddressInformationViewModel groupAddressViewModel = knxGroupAddressViewModelCollection.GetByGroupAddressValue(groupAddressValue);

            if (groupAddressViewModel != null)
            {
                groupAddressViewModel.CorrespondingDataPoints.Add(knxDataPointModel.Id);
            }
        }

        private void HandleDataPointCollectionChange(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                // New KNX points in a device already in the map are observed only here, because
                // ObserveDevice skips mapped devices.
                case NotifyCollectionChangedAction.Add:
                    // Only new items that are bus data points are observed; other types are skipped.
                    foreach (IKnxDataPointModel dataPoint in obj.NewItems.OfType<IKnxDataPointModel>())
                    {
                        ObserveDataPoint(dataPoint);
                        AssignGroupAddressInformationViewModels(dataPoint);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removal uses the point's current addresses to find the view models that lose
                    // its id.
                    foreach (IKnxDataPointModel dataPoint in obj.OldItems.OfType<IKnxDataPointModel>())
                    {
                        RemoveGroupAddressUsage(dataPoint);
                    }
                    break;
            }
        }

        private void HandleDeviceCollectionChanged(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IPhysicalDeviceModel deviceModel in obj.NewItems)
                    {
                        AddGroupAddressUsage(deviceModel);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IPhysicalDeviceModel deviceModel in obj.OldItems)
                    {
                        RemoveGroupAddressUsage(deviceModel);
                    }
                    break;
                // A reset clears ids and map entries for every known device; devices are not
                // re-read here.
                case NotifyCollectionChangedAction.Reset:
                    RemoveAllGroupAddressUsages();
                    break;
            }
        }

        private void RemoveAllGroupAddressUsages()
        {
            // Keys are copied with ToList because entries are removed inside the loop, and
            // removing while enumerating the dictionary's keys would throw.
            foreach (IPhysicalDeviceModel device in deviceToKnxGaDataPointCollectionMap.Keys.ToList())
            {
                RemoveGroupAddressUsage(device);
                deviceToKnxGaDataPointCollectionMap.Remove(device);
            }
        }

        private void RemoveGroupAddressUsage(IPhysicalDeviceModel deviceModel)
        {
            // Devices never entered in the map are ignored.
            if (deviceToKnxGaDataPointCollectionMap.ContainsKey(deviceModel))
            {
                foreach (IKnxDataPointModel knxGaDataPointModel in deviceToKnxGaDataPointCollectionMap[deviceModel].OfType<IKnxDataPointModel>())
                {
                    RemoveGroupAddressUsage(knxGaDataPointModel);
                }
            }
        }

        private void RemoveGroupAddressUsage(IKnxDataPointModel knxDataPoint)
        {
            foreach (ushort groupAddress in knxDataPoint.GetAllGroupAddressValues())
            {
                RemoveGroupAddressUsage(knxDataPoint, groupAddress);
            }
        }

        private void RemoveGroupAddressUsage(IKnxDataPointModel knxDataPoint, ushort groupAddressValue)
        {
            IGroupAddressInformationViewModel groupAddressViewModel = knxGroupAddressViewModelCollection.GetByGroupAddressValue(groupAddressValue);

            if (groupAddressViewModel != null)
            {
                groupAddressViewModel.CorrespondingDataPoints.Remove(knxDataPoint.Id);
            }
        }

        private void UpdateGroupAddressUsage(IKnxDataPointModel knxDataPointModel)
        {
            // Old addresses are no longer known after a change, so the id is removed from every
            // view model that lists it and then reassigned from the current values. For example,
            // changing the write address from 10 to 20 removes the id from the view model for 10
            // and adds it to the one for 20.
            var toRemove = knxGroupAddressViewModelCollection.GetByGroupCorrespondingId(knxDataPointModel.Id);

            foreach (IGroupAddressInformationViewModel vm in toRemove)
            {
                vm.CorrespondingDataPoints.Remove(knxDataPointModel.Id);
            }

            AssignGroupAddressInformationViewModels(knxDataPointModel);
        }
    }
}
