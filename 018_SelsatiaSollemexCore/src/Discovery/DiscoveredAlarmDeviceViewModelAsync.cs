/*
 * Presents a discovered device that hosts alarm components and decides whether it still has
 * anything left to assign. CheckDeviceIsAssigned is the central step: it looks for a paired
 * physical device with the same Uid, loads that device's alarm component models, reads the
 * hardware ids the device has learned and registers observers that re-run the checks.
 * CheckComponents then compares the learned components with the component models, flags each one
 * as assigned or not and recomputes IsVisible. Connection changes, firmware changes, changes to
 * the paired device list and subdevice configuration events all feed into this path. Every path
 * updates the shared discoveredAlarmComponents collection, which Children exposes.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Interactivity;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System;

namespace Selsatia.Sollemex.Core.Discovery
{
    public sealed class DiscoveredAlarmDeviceViewModelAsync : DiscoveredDeviceViewModelBase, IDiscoveredAlarmDeviceViewModel
    {
        private readonly IDiscoveredAlarmComponentViewModelFactory discoveredAlarmComponentViewModelFactory;
        private readonly IDiscoveredAlarmComponentModelsFactory alarmComponentModelsFactory;
        /// <summary>
        /// One view model per hardware id the device reports as learned.
        /// LoadDiscoveredAlarmComponents rebuilds it from scratch, while subdevice configuration
        /// changes patch it in place by removing and adding items.
        /// </summary>
        private readonly SelsatiaObservableCollection<IDiscoveredAlarmComponentViewModel> discoveredAlarmComponents;
        private readonly IFoundDevicePackageCollection foundDevicePackagesCollection;
        private readonly Lazy<IObservableCollection> children;
        private readonly IDevicesCollectionProvider deviceCollectionProvider;
        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Serializes the configuration fetch in DeviceConnectionOnSubDeviceConfigurationChanged so
        /// that concurrent events do not overlap their fetches.
        /// </summary>
        private readonly object syncObject = new object();
        /// <summary>
        /// Holds the initial load started in HandleFirmwareVersionChanged. Each firmware change
        /// replaces it, so awaiting this object observes the most recent load.
        /// </summary>
        private Task initialize;
        /// <summary>
        /// Stays null until the device is found among the paired devices. Until then,
        /// CheckComponents leaves every component's assigned flag untouched.
        /// </summary>
        private IObservableCollection<IAlarmComponentModel> alarmComponents;

        public DiscoveredAlarmDeviceViewModelAsync(IDiscoveredDeviceModel model, IFoundDevicePackageCollection foundDevicePackagesCollection, IStatefulConnectionPool connectionPool, IProductInformationService productInformationService, IVisualizationIconResolver visualizationIconResolver, IDiscoveredAlarmComponentViewModelFactory discoveredAlarmComponentViewModelFactory, IDevicesCollectionProvider devicesCollectionProvider, IDiscoveredAlarmComponentModelsFactory alarmComponentModelsFactory, IDispatcher dispatcher, SelsatiaObservableCollection<IDiscoveredAlarmComponentViewModel> discoveredAlarmComponents)
            : base(model, productInformationService, connectionPool, visualizationIconResolver)
        {
            this.dispatcher = dispatcher;
            deviceCollectionProvider = devicesCollectionProvider;
            this.discoveredAlarmComponents = discoveredAlarmComponents;
            this.foundDevicePackagesCollection = foundDevicePackagesCollection;
            IsVisible = true;
            GetHardwareIdCommand = new RelayCommand(async _ => await GetHardwareId(false));
            this.discoveredAlarmComponentViewModelFactory = discoveredAlarmComponentViewModelFactory;
            this.alarmComponentModelsFactory = alarmComponentModelsFactory;

            // The sorted, filtered view is configured on the first access to Children, so it is
            // set up exactly once.
            children = new Lazy<IObservableCollection>(() =>
            {
                SetListCollectionViewFilter();
                return this.discoveredAlarmComponents;
            });

            // Both handlers run here so the current connection and firmware state are evaluated
            // without waiting for an event. The subscription follows, and Dispose removes it.
            HandleConnetionStateChanged(DeviceConnection);
            HandleFirmwareVersionChanged(model);
            DeviceConnection.OnSubDeviceConfigurationChanged += OnSubDeviceConfigurationChanged;
        }

        public ICommand GetHardwareIdCommand { get; }

        public AlarmHardwareId HardwareId
        {
            get { return Get<AlarmHardwareId>(); }
            set { Set(value); }
        }

        public bool IsAssigned
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        public bool IsUnusable
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }
        public bool IsVisible
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IObservableCollection Children => children.Value;

        public new System.Runtime.CompilerServices.TaskAwaiter GetAwaiter()
        {
            // Lets callers write "await viewModel" to wait for the package-dependent load started
            // by the latest firmware change.
            return initialize.GetAwaiter();
        }

        public override ITransferObject CreateTransferObject()
        {
            // An already assigned device yields no transfer object, while an unassigned one falls
            // back to the base behaviour.
            if (IsAssigned)
                return null;
            return base.CreateTransferObject();
        }

        public override void Dispose()
        {
            // Detaches from the connection's event so the handler no longer fires after disposal.
            DeviceConnection.OnSubDeviceConfigurationChanged -= OnSubDeviceConfigurationChanged;
            base.Dispose();
        }

        protected override void HandleConnetionStateChanged(IStatefulDeviceConnection connection)
        {
            if (connection.IsConnected)
            {
                // The assignment check and the expansion run on the dispatcher. IsExpanded is set
                // only after the check finishes.
                dispatcher.Action(async () =>
                {
                    await CheckDeviceIsAssigned();
                    IsExpanded = true;
                }
                             , DispatcherPriority.Normal, true);
            }
            else if (DeviceConnection.IsUnauthorized)
            {
                // An unauthorized connection empties the component list. Any other disconnected
                // state leaves the list as it is.
                dispatcher.Action(ClearDiscoveredAlarmComponents);
            }
        }

        protected override void HandleFirmwareVersionChanged(IDiscoveredDeviceModel discoveredModel)
        {
            // Starts the assignment check and the paired-device observation, and stores the task
            // for GetAwaiter.
            initialize = LoadPackageDependentInformation();
        }

        /// <summary>
        /// While the device is unauthorized, reads its hardware identifier if none is known yet,
        /// otherwise checks the authorization. An authorized device is disconnected.
        /// </summary>
        protected override async void LockOrUnlockDevice()
        {
            if (DeviceConnection.IsUnauthorized)
            {
                if (HardwareId.IsNulll())
                {
                    HardwareId = await GetHardwareId(false);
                }
                else
                {
                    DeviceConnection.CheckAuthorizationAsync();
                }
            }
            else
            {
                DeviceConnection.Disconnect();
            }
        }

        private async Task LoadPackageDependentInformation()
        {
            // The continuation runs after the check completes in any state. It then observes the
            // paired devices so that pairing or unpairing this device re-runs the assignment
            // check.
            await CheckDeviceIsAssigned().ContinueWith(notUsed =>
            {
                new CollectionObserverFactory().
                    Observe(deviceCollectionProvider.GetAllPairedDevices()).
                    OnChangeDo(async ignore => await CheckDeviceIsAssigned()).Register(this);
            }
            , TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Handles the subdevice configuration changed event
        /// </summary>
        private void OnSubDeviceConfigurationChanged()
        {
            // Blocks on the package lookup, because the event handler itself is synchronous.
            var packageDeviceModel = foundDevicePackagesCollection.GetDevicePackage(Model).Result;
            DeviceConnectionOnSubDeviceConfigurationChanged(packageDeviceModel);
        }

        /// <summary>
        /// Gets the hardware identifier from the device
        /// </summary>
        /// <param name="isImplicit">if set to <c>true</c> [is implicit].</param>
        private async Task<AlarmHardwareId> GetHardwareId(bool isImplicit = true)
        {
            var deviceInfo = await DeviceConnection.GetConfigurationFromDevice(isImplicit);

            // hardware is potentially null
            var hardwareId = deviceInfo.Result?.AlarmHardwareId;
            // A missing or empty id from the device leaves the current HardwareId unchanged. The
            // method then returns the previously known value, which may be null.
            if (!string.IsNullOrEmpty(hardwareId))
            {
                HardwareId = (AlarmHardwareId)hardwareId;
            }
            return HardwareId;
        }

        /// <summary>
        /// Gets the learned alarm component by hardware identifier.
        /// </summary>
        /// <param name="hardwareId">The hardware identifier.</param>
        private async Task<IDiscoveredAlarmComponentViewModel> GetComponentsByHardwareId(string hardwareId)
        {
            var deviceModel = await foundDevicePackagesCollection.GetDevicePackage(Model);
            return discoveredAlarmComponentViewModelFactory.GetViewModel(deviceModel, (AlarmHardwareId)hardwareId);
        }

        /// <summary>
        /// Loads the discovered alarm components.
        /// </summary>
        private async Task LoadDiscoveredAlarmComponents()
        {
            // When the device is disconnected, the existing list is kept and only the assigned
            // flags and visibility are recomputed.
            if (DeviceConnection.IsConnected)
            {
                var deviceInfo = await DeviceConnection.GetConfigurationFromDevice();
                var learnedComponents = deviceInfo.Result?.AlarmLearnedComponents;
                // The list is cleared only after the configuration arrives, so it is empty only
                // while the view models are being rebuilt.
                discoveredAlarmComponents.Clear();
                foreach (var hardwareId in learnedComponents)
                {
                    var learnedComponent = await GetComponentsByHardwareId(hardwareId);
                    discoveredAlarmComponents.Add(learnedComponent);
                }
            }
            CheckComponents();
        }

        /// <summary>
        /// Checks the device is assigned.
        /// </summary>
        private async Task CheckDeviceIsAssigned()
        {
            // Only if the current device is in the collection of "my" physical devices
            var physicalDevice = deviceCollectionProvider.GetPhysicalDeviceBy(pdm => Model.Uid == pdm.DeviceId);
            // A device counts as assigned when a paired physical device has the same id as this
            // discovered model. Both flags are set together, so an assigned device is also
            // unusable.
            if (physicalDevice != null)
            {
                IsAssigned = true;
                IsUnusable = true;

                alarmComponents = alarmComponentModelsFactory.GetAlarmComponentModels(physicalDevice);
                // A change to any model's HardwareId can change which learned components match, so
                // each change re-runs CheckComponents.
                alarmComponents.Foreach(item =>
                        PropertyObserverFactory.CreateStatic(item, () => item.HardwareId, ignore => CheckComponents()).Register(this));

                // The models are already stored when the learned components load, so the
                // CheckComponents call at the end of that load can mark them.
                await LoadDiscoveredAlarmComponents();

                // Additions, removals and other changes to the component models re-evaluate the
                // assignment through AlarmComponentsChanged.
                new CollectionObserverFactory().
                    Observe(alarmComponents).
                    OnChangeDo(AlarmComponentsChanged).Register(this);
            }
            else
            {
                // Once the device is no longer paired, both flags are released and the component
                // list is emptied.
                IsAssigned = false;
                IsUnusable = false;

                ClearDiscoveredAlarmComponents();
            }
        }

        /// <summary>
        /// Alarm components changed.
        /// </summary>
        /// <param name="obj">Holds the event args.</param>
        private void AlarmComponentsChanged(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Newly added models get the same HardwareId observer as the initial ones.
                    // Every action, including Remove and Reset, ends in a recheck.
                    foreach (IAlarmComponentModel item in obj.NewItems)
                        PropertyObserverFactory.
                            CreateStatic(item, () => item.HardwareId, ignore => CheckComponents()).Register(this);
                    CheckComponents();
                    break;
                default:
                    CheckComponents();
                    break;
            }
        }

        /// <summary>
        /// Marks each discovered component as assigned or unassigned.
        /// </summary>
        private void CheckComponents()
        {
            if (alarmComponents != null)
            {
                // A learned component counts as assigned only when a model matches both its raw
                // hardware id and its type. For example, learned ids A and B with a single model
                // for A of the same type mark A as assigned and B as unassigned.
                var assigned = discoveredAlarmComponents.Where(dac => alarmComponents.Any(ac => ac.HardwareId == dac.RawHardwareId && ac.TypeUrn == dac.TypeUrn)).ToArray();
                discoveredAlarmComponents.Except(assigned).Foreach(dac => dac.SetAssigned(false));
                assigned.Foreach(dac => dac.SetAssigned(true));
            }

            // An unpaired device is always shown. A paired one is shown only while at least one
            // learned component is unassigned. With three components that are all assigned, or
            // with none at all, it is hidden.
            IsVisible = !IsAssigned || (discoveredAlarmComponents.Any() && !discoveredAlarmComponents.All(x => x.IsAssigned));
        }

        /// <summary>
        /// Clears the found components
        /// </summary>
        private void ClearDiscoveredAlarmComponents()
        {
            discoveredAlarmComponents.Clear();
            // With the list empty, only unpaired devices stay visible, and the node is collapsed.
            IsVisible = !IsAssigned;
            IsExpanded = false;
        }

        private void DeviceConnectionOnSubDeviceConfigurationChanged(IPackageDeviceModel packageDeviceModel)
        {
            // Events for a device that is not paired are ignored. The lock is held until the
            // continuation below has finished.
            if (IsAssigned)
            {
                lock (syncObject)
                {
                    DeviceConnection.GetConfigurationFromDevice().ContinueWith(task =>
                    {
                        if (task.Result.Result?.HasError == false)
                        {
                            // Only error-free configurations are applied. New ids are the reported
                            // ids not yet in the list: with a device reporting A, B, C and a list
                            // holding A and D, the new ids are B and C.
                            List<string> allCurrentHardwareIds = task.Result.Result.AlarmLearnedComponents?.ToList();
                            List<string> newHardwareIds =
                                allCurrentHardwareIds?.Except(discoveredAlarmComponents.Select(aComponent => aComponent.RawHardwareId)).ToList();
                            dispatcher.Action(
                            () =>
                            {
                                // Assignment is checked again on the dispatcher because it may
                                // have changed since the fetch. In the example above, D is removed
                                // and B and C are added. A null id list removes every component.
                                if (IsAssigned)
                                {
                                    discoveredAlarmComponents.RemoveRange(
                                        discoveredAlarmComponents.Where(
                                            aComponent => allCurrentHardwareIds?.Contains(aComponent.RawHardwareId) != true).ToArray());
                                    discoveredAlarmComponents.AddRange(
                                        newHardwareIds?.Select(
                                            hIds => discoveredAlarmComponentViewModelFactory.GetViewModel(packageDeviceModel, new AlarmHardwareId(hIds))));
                                    CheckComponents();
                                }
                                else
                                {
                                    ClearDiscoveredAlarmComponents();
                                }

                                // Signals that Children changed so that bound views refresh after
                                // the list was patched or cleared.
                                OnPropertyChanged(() => Children);
                            });
                        }
                    }).Wait();
                }
            }
        }

        private void SetListCollectionViewFilter()
        {
            // Settings apply only when the default view for the collection is a
            // ListCollectionView. Otherwise the items are shown unsorted and unfiltered.
            var view = CollectionViewSource.GetDefaultView(discoveredAlarmComponents) as ListCollectionView;
            if (view != null)
            {
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription("HardwareId", ListSortDirection.Descending));
                // Assigned components are hidden from the view, while null items always pass the
                // filter.
                view.Filter = item => item == null || !((IDiscoveredAlarmComponentViewModel)item).IsAssigned;
                // Live shaping re-filters and re-sorts an item as soon as its IsAssigned or
                // HardwareId changes, without refreshing the view manually.
                view.IsLiveSorting = true;
                view.IsLiveFiltering = true;
                view.LiveFilteringProperties.Add("IsAssigned");
                view.LiveSortingProperties.Add("HardwareId");
            }
        }
    }
}
