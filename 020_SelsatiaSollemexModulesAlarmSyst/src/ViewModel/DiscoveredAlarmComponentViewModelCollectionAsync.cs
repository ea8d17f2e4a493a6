/*
 * Keeps an observable list of the alarm components that the paired alarm device reports and that
 * the open project has not yet assigned, matched by hardware id. Construction and each project
 * open start InitCollection. It watches the paired-device list, picks the physical device whose
 * system type is Alarm, and hooks that device's connection updates. Most triggers then lead to
 * EnsureCurrentAlarmComponents, which asks the factory for discovered view models and reconciles
 * the list under a lock. Project components are watched both as a collection and per item for
 * HardwareId changes, so assigning an id removes the matching entry, and closing the project
 * disposes all observers and empties the list.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Prism.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using ClosingProjectEvent = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEvent;
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
	internal class DiscoveredAlarmComponentViewModelCollectionAsync : SelsatiaObservableCollection<IDiscoveredAlarmComponentViewModel>, IDiscoveredAlarmComponentViewModelCollection, IObservableCollection<IDiscoveredAlarmComponentViewModel>, IEnumerable<IDiscoveredAlarmComponentViewModel>, IEnumerable, IObservableCollection, INotifyCollectionChanged, IAsyncConstructor
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DiscoveredAlarmComponentViewModelCollectionAsync));

		private readonly IDiscoveredAlarmComponentViewModelFactory discoveredAlarmComponentViewModelFactory;

		private readonly IStatefulConnectionPool connectionPool;

		private readonly IDevicesCollectionProvider devicesCollectionProvider;

		private readonly IAlarmComponentService alarmComponentService;

		private readonly IEventAggregator eventAggregator;

		/// <summary>
		/// Holds the latest InitCollection task. A project open replaces it, so awaiting the
		/// collection afterwards waits for the newer initialization.
		/// </summary>
		private Task initialize;

		private IPhysicalDeviceModel alarmDevice;

		private IStatefulDeviceConnection alarmDeviceConnection;

		private IObservableCollection<IAlarmComponentModel> alarmComponentModels;

		private PropertyObserver<IPhysicalDeviceModel> devicePropertyObserver;

		/// <summary>
		/// One HardwareId observer per project component model, keyed by the model so none is
		/// watched twice. InitCollection creates it before anything fills it, and ClearAlarmDevice
		/// disposes and empties it.
		/// </summary>
		private Dictionary<IAlarmComponentModel, PropertyObserver<IAlarmComponentModel>> projectComponentsObservers;

		/// <summary>
		/// Serializes reconciliation, because EnsureTheseComponents is reached from event handlers
		/// and from continuations resumed with ConfigureAwait(false), which may run on thread-pool
		/// threads.
		/// </summary>
		private readonly object addComponentsLock = new object();

		private readonly IWeakEventListenerHost deviceConnectionPropertyObserver = new WeakEventListenerHost();

		/// <summary>
		/// Owns only the listener on the current device's project component collection, so it can
		/// be dropped on its own when the device changes.
		/// </summary>
		private readonly WeakEventListenerHost alarmComponentsCollectionObserverHost = new WeakEventListenerHost();

		public DiscoveredAlarmComponentViewModelCollectionAsync(IDiscoveredAlarmComponentViewModelFactory discoveredAlarmComponentViewModelFactory, IStatefulConnectionPool connectionPool, IDevicesCollectionProvider devicesCollectionProvider, IAlarmComponentService alarmComponentService, IEventAggregator eventAggregator)
		{
			this.discoveredAlarmComponentViewModelFactory = discoveredAlarmComponentViewModelFactory;
			this.connectionPool = connectionPool;
			this.devicesCollectionProvider = devicesCollectionProvider;
			this.alarmComponentService = alarmComponentService;
			this.eventAggregator = eventAggregator;
			// Closing tears the device state down and opening rebuilds it. If GetEvent returns
			// null, nothing is subscribed.
			eventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(delegate
			{
				OnProjectClosing();
			});
			eventAggregator.GetEvent<OpenedProjectEvent>()?.Subscribe(delegate
			{
				OnProjectOpened();
			});
			// Initialization starts without being awaited here; callers await the instance itself
			// through GetAwaiter.
			this.initialize = InitCollection();
		}

		/// <summary>
		/// Makes the collection awaitable with "await collection" by returning the awaiter of
		/// whichever initialization task is current.
		/// </summary>
		public TaskAwaiter GetAwaiter()
		{
			return this.initialize.GetAwaiter();
		}

		/// <summary>
		/// Entries are identified by hardware id rather than by reference, so a newly created view
		/// model for hardware already listed counts as the same entry.
		/// </summary>
		private static bool CheckForHardwareId(IDiscoveredAlarmComponentViewModel existingVm, IDiscoveredAlarmComponentViewModel newVm)
		{
			return existingVm.RawHardwareId.Equals(newVm.RawHardwareId);
		}

		private void OnProjectOpened()
		{
			this.initialize = InitCollection();
		}

		private async Task InitCollection()
		{
			// Must exist before CheckForChangedAlarmDevice runs, because UseAlarmComponents adds
			// observers to it.
			this.projectComponentsObservers = new Dictionary<IAlarmComponentModel, PropertyObserver<IAlarmComponentModel>>();
			// Registered on this collection's own weak listener host, which OnProjectClosing
			// disposes.
			new CollectionObserverFactory().Observe(this.devicesCollectionProvider.GetAllPairedDevices()).OnChangeDo(this.OnPhysicalDevicesChanged).Register(this);
			// The device and its connection are settled first, so the reconciliation that follows
			// works on the current device.
			await CheckForChangedAlarmDevice(GetAlarmDevice());
			await EnsureCurrentAlarmComponents().ConfigureAwait(continueOnCapturedContext: false);
		}

		private async Task EnsureCurrentAlarmComponents()
		{
			// With no device, or a device with an empty DeviceId, nothing can be discovered and
			// the list is emptied.
			if (string.IsNullOrEmpty(alarmDevice?.DeviceId))
			{
				Clear();
				return;
			}
			if (alarmDevice != null)
			{
				IDiscoveredAlarmComponentViewModel[] array = await HandleAlarmDevice(alarmDevice).ConfigureAwait(continueOnCapturedContext: false);
				EnsureTheseComponents(array);
				// The published count is everything the factory returned, not what was added. For
				// example, 5 discovered with 2 already assigned leaves 3 listed but reports 5.
				eventAggregator.GetEvent<AlarmComponentsDiscoveredEvent>().Publish(new AlarmComponentsDiscoveredEvent.AlarmComponentsDiscoveredEventArgs(array.Length));
				return;
			}
			ClearAlarmDevice();
		}

		private IPhysicalDeviceModel GetAlarmDevice()
		{
			return GetAlarmDevice(devicesCollectionProvider.GetAllPhysicalDevices());
		}

		private IPhysicalDeviceModel GetAlarmDevice(IEnumerable<IPhysicalDeviceModel> devices)
		{
			return devicesCollectionProvider.GetPhysicalDeviceBy(devices ?? new IPhysicalDeviceModel[0], (IPhysicalDeviceModel device) => device.SystemType.Equals(SystemTypeEnum.Alarm));
		}

		private void EnsureTheseComponents(IDiscoveredAlarmComponentViewModel[] discoveredComponents)
		{
			lock (addComponentsLock)
			{
				// New entries are those that are not assigned in the project and not already
				// listed. Existing view model instances are kept rather than replaced.
				IDiscoveredAlarmComponentViewModel[] newComponents = discoveredComponents.Where((IDiscoveredAlarmComponentViewModel newVm) => !IsComponentAssigned(newVm) && !this.Any((IDiscoveredAlarmComponentViewModel existingVm) => CheckForHardwareId(existingVm, newVm))).ToArray();
				// With {A,B} listed, {B,C} discovered and B assigned, new is {C} and obsolete is
				// {A,B}, so the list ends as {C}.
				IDiscoveredAlarmComponentViewModel[] obsoleteComponents = this.Where((IDiscoveredAlarmComponentViewModel existingVm) => IsComponentAssigned(existingVm) || !discoveredComponents.Any((IDiscoveredAlarmComponentViewModel newVm) => CheckForHardwareId(existingVm, newVm))).ToArray();
				base.RemoveRange(obsoleteComponents);
				base.AddRange(newComponents);
			}
		}

		private bool IsComponentAssigned(IDiscoveredAlarmComponentViewModel discoveredAlarmComponentViewModel)
		{
			// Read into a local because UseAlarmComponents may swap the field. Before any device
			// has been used it is null and nothing counts as assigned.
			IObservableCollection<IAlarmComponentModel> observableCollection = this.alarmComponentModels;
			if (observableCollection == null)
			{
				return false;
			}
			// Components with an empty HardwareId are skipped, so unassigned project components
			// never match a discovered entry.
			return observableCollection.Any((IAlarmComponentModel component) => !string.IsNullOrEmpty(component.HardwareId) && discoveredAlarmComponentViewModel.RawHardwareId.Equals(component.HardwareId));
		}

		private Task<IDiscoveredAlarmComponentViewModel[]> HandleAlarmDevice(IPhysicalDeviceModel alarmDeviceModel)
		{
			return this.discoveredAlarmComponentViewModelFactory.Create(alarmDeviceModel);
		}

		private void ClearAlarmDevice()
		{
			// The connection is unhooked first, which already removes the listed entries, then
			// observers are disposed and the list is cleared.
			UnRegisterForDeviceConnection();
			alarmDevice = null;
			devicePropertyObserver?.Dispose();
			devicePropertyObserver = null;
			alarmComponentsCollectionObserverHost.WeakEventListenerCollection.DisposeItemsAndClear();
			projectComponentsObservers.Values.ForEach(delegate(PropertyObserver<IAlarmComponentModel> item)
			{
				item.Dispose();
			});
			projectComponentsObservers.Clear();
			Clear();
		}

		private IStatefulDeviceConnection GetConnection(IPhysicalDeviceModel deviceModel)
		{
			return connectionPool.GetConnection(deviceModel.DeviceId);
		}

		/// <summary>
		/// Passing null drops the device and empties the list. A non-null device loads its project
		/// components and starts observing them.
		/// </summary>
		private void UseThisDevice(IPhysicalDeviceModel deviceModel)
		{
			alarmDevice = deviceModel;
			devicePropertyObserver?.Dispose();
			if (deviceModel != null)
			{
				UseAlarmComponents(deviceModel);
			}
			else
			{
				Clear();
			}
		}

		private void UseAlarmComponents(IPhysicalDeviceModel deviceModel)
		{
			if (deviceModel != null)
			{
				alarmComponentModels = alarmComponentService.GetComponents(deviceModel);
				// Clearing first leaves exactly one collection listener, the one on the new
				// device's components.
				alarmComponentsCollectionObserverHost.WeakEventListenerCollection.DisposeItemsAndClear();
				new CollectionObserverFactory().Observe(alarmComponentModels).OnChangeDo(this.OnProjectComponentsChanged).Register(alarmComponentsCollectionObserverHost);
				ObserveProjectComponents(alarmComponentModels?.ToArray());
			}
		}

		private void ObserveProjectComponents(IAlarmComponentModel[] components)
		{
			if (components != null)
			{
				IAlarmComponentModel[] array = components;
				foreach (IAlarmComponentModel alarmComponentModel in array)
				{
					if (!projectComponentsObservers.ContainsKey(alarmComponentModel))
					{
						// Static observer on HardwareId: any change to it reruns reconciliation,
						// so assigning or removing an id updates the list.
						projectComponentsObservers.Add(alarmComponentModel, PropertyObserverFactory.CreateStatic(alarmComponentModel, () => alarmComponentModel.HardwareId, delegate
						{
							OnProjectComponentChanged();
						}));
					}
				}
			}
		}

		private async Task UnregisterOrUpdateCurrentConnection()
		{
			// The connection is looked up by DeviceId and compared by reference, so re-registering
			// happens only when the pool returns a different connection.
			if (!string.IsNullOrEmpty(alarmDevice?.DeviceId))
			{
				IStatefulDeviceConnection connection = GetConnection(alarmDevice);
				if (alarmDeviceConnection != connection)
				{
					UnRegisterForDeviceConnection();
					alarmDeviceConnection = connection;
					if (alarmDeviceConnection != null)
					{
						await RegisterForConnection();
					}
				}
			}
			else
			{
				UnRegisterForDeviceConnection();
			}
		}

		private async Task RegisterForConnection()
		{
			alarmDeviceConnection.UpdateEvent += OnConnectionUpdateEvent;
			// Reconciles right after subscribing, so components load without waiting for a later
			// Ready update.
			await EnsureCurrentAlarmComponents().ConfigureAwait(continueOnCapturedContext: false);
		}

		private async void OnConnectionUpdateEvent(object sender, ConnectionUpdateEventArgs e)
		{
			// Ready reloads from the device. ConnectionLost empties the list, and other update
			// types are ignored.
			switch (e.Type)
			{
			case ConnectionUpdateEventArgs.UpdateEnum.Ready:
				await EnsureCurrentAlarmComponents().ConfigureAwait(continueOnCapturedContext: false);
				break;
			case ConnectionUpdateEventArgs.UpdateEnum.ConnectionLost:
				RemoveLearnedInComponents();
				break;
			}
		}

		private void RemoveLearnedInComponents()
		{
			// Reconciling against an empty discovered set adds nothing and marks every listed
			// entry obsolete.
			EnsureTheseComponents(new IDiscoveredAlarmComponentViewModel[0]);
		}

		private void UnRegisterForDeviceConnection()
		{
			if (alarmDeviceConnection != null)
			{
				alarmDeviceConnection.UpdateEvent -= OnConnectionUpdateEvent;
			}
			deviceConnectionPropertyObserver.WeakEventListenerCollection.DisposeItemsAndClear();
			RemoveLearnedInComponents();
			alarmDeviceConnection = null;
		}

		/// <summary>
		/// The device is swapped only when the reference differs, but the connection is rechecked
		/// either way.
		/// </summary>
		private async Task CheckForChangedAlarmDevice(IPhysicalDeviceModel alarmDeviceModel)
		{
			if (alarmDevice != alarmDeviceModel)
			{
				UseThisDevice(alarmDeviceModel);
			}
			await UnregisterOrUpdateCurrentConnection();
		}

		private async void OnPhysicalDevicesChanged(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			switch (notifyCollectionChangedEventArgs.Action)
			{
			case NotifyCollectionChangedAction.Add:
			{
				// NewItems may be null, in which case GetAlarmDevice receives an empty sequence.
				// Only an added alarm device causes a switch.
				IPhysicalDeviceModel addedAlarmDevice = GetAlarmDevice(notifyCollectionChangedEventArgs.NewItems?.OfType<IPhysicalDeviceModel>());
				if (addedAlarmDevice != null)
				{
					await CheckForChangedAlarmDevice(addedAlarmDevice);
				}
				break;
			}
			case NotifyCollectionChangedAction.Remove:
				// Resets only when the alarm device among the removed items is the one in use.
				if (GetAlarmDevice(notifyCollectionChangedEventArgs.OldItems.OfType<IPhysicalDeviceModel>()) == alarmDevice)
				{
					UseThisDevice(null);
					await UnregisterOrUpdateCurrentConnection();
				}
				break;
			case NotifyCollectionChangedAction.Reset:
				// After a reset, no device is selected again from what remains. A later Add event
				// or a project open picks one.
				UseThisDevice(null);
				await UnregisterOrUpdateCurrentConnection();
				break;
			}
		}

		private async void OnProjectComponentsChanged(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// Reconciles first, then starts HardwareId observers for added components so later id
			// changes are tracked.
			await EnsureCurrentAlarmComponents().ConfigureAwait(continueOnCapturedContext: false);
			if (notifyCollectionChangedEventArgs.Action.Equals(NotifyCollectionChangedAction.Add))
			{
				ObserveProjectComponents(notifyCollectionChangedEventArgs.NewItems.OfType<IAlarmComponentModel>().ToArray());
			}
		}

		private async void OnProjectComponentChanged()
		{
			await EnsureCurrentAlarmComponents().ConfigureAwait(continueOnCapturedContext: false);
		}

		private void OnProjectClosing()
		{
			ClearAlarmDevice();
			// Also disposes the paired-device listener from InitCollection, so device changes are
			// ignored until the next project open runs InitCollection again.
			base.WeakEventListenerCollection.DisposeItemsAndClear();
		}
	}
}
