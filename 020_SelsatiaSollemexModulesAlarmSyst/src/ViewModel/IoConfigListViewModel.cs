/*
 * Builds and keeps current the list of I/O configuration items shown for the alarm gateway. The
 * constructor subscribes to the provider's collection of alarm-type physical devices and then
 * loads items for the single alarm device it can find. Loading takes the device's first alarm
 * subdevice and its components, keeps wireless I/O modules, technical contacts and physical
 * devices, adds the gateway itself, and wraps them in item view models. The first item is then
 * selected, and the default view is grouped and sorted by SortKey. An Add to the device collection
 * reloads everything, and any other change empties the list.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public class IoConfigListViewModel : NotifyBindableBase, IIoConfigListViewModel
    {
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IDevicesCollectionProvider deviceProvider;
        private readonly IViewModelCollectionFactory<IEntityModel, IIoConfigListItemViewModel> viewModelFactory;

        public IoConfigListViewModel(IDevicesCollectionProvider deviceProvider, IAlarmComponentService alarmComponentService,
            IViewModelCollectionFactory<IEntityModel, IIoConfigListItemViewModel> viewModelFactory)
        {
            this.viewModelFactory = viewModelFactory;
            this.deviceProvider = deviceProvider;
            this.alarmComponentService = alarmComponentService;

            // Call after alarmComponentService is set:
            ObserveDeviceCollection(deviceProvider.GetPhysicalDevicesBy(dev => dev.SystemType.Equals(SystemTypeEnum.Alarm)));

            // If no alarm device is found, LoadItems returns early and Items stays unset until a
            // device is added.
            LoadItems(deviceProvider.GetPhysicalDeviceBy(dev => dev.SystemType == SystemTypeEnum.Alarm));
        }

        public IViewModelCollection<IIoConfigListItemViewModel> Items
        {
            get { return Get<IViewModelCollection<IIoConfigListItemViewModel>>(); }
            private set { Set(value); }
        }

        public IIoConfigListItemViewModel SelectedIoDevice
        {
            get { return Get<IIoConfigListItemViewModel>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Returns the selected item, or null when the id is null or matches no item; in those
        /// cases SelectedIoDevice keeps its previous value.
        /// </summary>
        public IIoConfigListItemViewModel SetSelectedIoDeviceById(IIdObject deviceId)
        {
            if (deviceId != null)
            {
                IIoConfigListItemViewModel findIdObject = Items.FirstOrDefault(itemId => deviceId.Equals(itemId.Id));

                if (findIdObject != null)
                {
                    SelectedIoDevice = findIdObject;
                    return findIdObject;
                }
            }

            return null;
        }

        private void ObserveDeviceCollection(IObservableCollection<IPhysicalDeviceModel> devicesCollection)
        {
            // Register(this) is called last, after the collection and the change handler are set.
            new CollectionObserverFactory()
                .Observe(devicesCollection)
                .OnChangeDo(OnDeviceCollectionChanged)
                .Register(this);
        }

        private void OnDeviceCollectionChanged(NotifyCollectionChangedEventArgs obj)
        {
            // Only an Add reloads the list. Remove, Replace, Move and Reset all clear the list but
            // leave SelectedIoDevice as it was.
            if (obj.Action == NotifyCollectionChangedAction.Add)
            {
                // Only the first added item is used, so a batch of two added devices loads just
                // the first one. A non-device item becomes null through the cast and is ignored.
                LoadItems(obj.NewItems[0] as IPhysicalDeviceModel);
            }
            else
            {
                Items?.Clear();
            }
        }

        private void LoadItems(IPhysicalDeviceModel alarmDevice)
        {
            if (alarmDevice == null)
            {
                return;
            }

            // Get all relevant connected systems
            IAlarmSystemSubDeviceModel alarmSubDeviceModel =
                deviceProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(alarmDevice).FirstOrDefault();

            // Without an alarm subdevice, the current Items and selection are left untouched.
            if (alarmSubDeviceModel == null)
            {
                return;
            }

            // Components of any other type are filtered out by the predicate.
            IFilteredCollection<IEntityModel> availableDevices =
                FilteredCollectionFactory.CreateStatic<IEntityModel>(alarmComponentService.GetComponents(alarmSubDeviceModel),
                    model => model is IoModuleWirelessComponentModel || model is TechnicalContactWirelessComponentModel ||
                             model is IPhysicalDeviceModel);

            // Add gateway itself
            availableDevices.Add(alarmDevice);

            // Each load creates a new collection with its own default view, so sorting has to be
            // applied again after every load.
            Items = viewModelFactory.Create(availableDevices);
            // The selection is made before sorting, so it picks the first item in source order,
            // not the first row shown.
            SetDefaultSelectedItem();
            ApplySorting();
        }

        /// <summary>
        ///     Apply sorting for sort key granting which device is selected
        /// </summary>
        private void ApplySorting()
        {
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(Items);

            string sortKeyPropertyName =
                PropertyNameResolver.GetPropertyName<IIoConfigListItemViewModel>(vm => vm.SortKey);

            collectionView.GroupDescriptions.Add(new PropertyGroupDescription(sortKeyPropertyName));
            // Grouping and sorting use the same key, so each SortKey value forms its own group.
            // With keys 1 and 2, the group for 2 is listed first.
            collectionView.SortDescriptions.Add(new SortDescription(sortKeyPropertyName, ListSortDirection.Descending));
        }

        private void SetDefaultSelectedItem()
        {
            SelectedIoDevice = Items?.FirstOrDefault();
        }
    }
}
