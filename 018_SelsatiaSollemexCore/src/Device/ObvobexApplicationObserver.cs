/*
 * Tracks which sub-devices belong to each physical device and reports, through IsChangeAble,
 * whether any of them uses one of the configured application types. The constructor fills a cache
 * from the device provider and subscribes to the provider's physical-device collection.
 * RefreshDeviceList keeps that cache in step with the collection and then raises a change
 * notification for IsChangeAble. Both the initial fill and later additions go through the same
 * stored addDevices delegate.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Device
{
    public class ObvobexApplicationObserver : NotifyBindableBase, IObvobexApplicationObserver
    {
        /// <summary>
        /// Maps each tracked physical device to the list of its sub-devices. The list is taken when
        /// the device is added and is refreshed only if the device is removed and added again, or
        /// on a Reset.
        /// </summary>
        private readonly IDictionary<IPhysicalDeviceModel, IList<ISubDeviceModel>> deviceList;
        private readonly Action<IPhysicalDeviceModel> addDevices;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// True when none of the given sub-devices lists the type among its ApplicationTypes. An
        /// empty sub-device sequence gives true.
        /// </summary>
        private static readonly Func<IEnumerable<ISubDeviceModel>, ApplicationType, bool> DefaultValidation = 
            (subDevices, type) => 
            subDevices.All(sd => !sd.ApplicationTypes.Contains(type));

        public ObvobexApplicationObserver(IDevicesCollectionProvider allDevicesCollectionProvider, ICollectionObserverFactory collectionOberserFactory)
        {
            deviceList = new Dictionary<IPhysicalDeviceModel, IList<ISubDeviceModel>>();
            devicesCollectionProvider = allDevicesCollectionProvider;

            // Any later change to the physical-device collection is routed to RefreshDeviceList.
            collectionOberserFactory
                .Observe(allDevicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(RefreshDeviceList)
                .Register(this);
           
             // The delegate captures the provider so that RefreshDeviceList can add devices
             // without passing it again.
             addDevices = device => addDevicesInternal(device, allDevicesCollectionProvider);
             allDevicesCollectionProvider.GetAllPhysicalDevices().Foreach(addDevices);
        }

        /// <summary>
        /// Starts from true and requires every configured type to be absent from all cached
        /// sub-devices. For example, with types {A} and one sub-device listing {A, B}, the result
        /// is false. An empty ApplicationTypes gives true.
        /// </summary>
        public bool IsChangeAble => ApplicationTypes.Aggregate(true, (isChangeAble, applicationType) => 
            isChangeAble && DefaultValidation( deviceList.Values.SelectMany(d => d), applicationType));

        public IEnumerable<ApplicationType> ApplicationTypes { get; set; }

        private void RefreshDeviceList(NotifyCollectionChangedEventArgs collectionChangedEventArgs)
        {
            // A Reset rebuilds the whole cache from the provider instead of relying on OldItems
            // and NewItems.
            if (collectionChangedEventArgs.Action == NotifyCollectionChangedAction.Reset)
            {
                deviceList.Clear();
                devicesCollectionProvider.GetAllPhysicalDevices().Foreach(addDevices);
            }

            var oldPhysicalDeviceModels = collectionChangedEventArgs.OldItems;
            // Only items that implement IPhysicalDeviceModel are removed. A device that was never
            // cached is ignored by Remove.
            oldPhysicalDeviceModels?.OfType<IPhysicalDeviceModel>().Foreach(d => deviceList.Remove(d));

            var newPhysicalDeviceModels = collectionChangedEventArgs.NewItems;
            newPhysicalDeviceModels?.OfType<IPhysicalDeviceModel>().Foreach(addDevices);

            this.RaisePropertyChanged(() => IsChangeAble);
        }

        private void addDevicesInternal(IPhysicalDeviceModel device, IDevicesCollectionProvider allDevicesCollectionProvider)
        {
            // Guards against duplicates, so adding a device that is already cached keeps its
            // existing sub-device list.
            if (!deviceList.ContainsKey(device))
            {
                deviceList.Add(device, allDevicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device).ToList());
            }
        }
    }
}
