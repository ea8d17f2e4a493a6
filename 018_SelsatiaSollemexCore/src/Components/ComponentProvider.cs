/*
 * Exposes the heating components of all physical devices as one observable collection that follows
 * changes to the device list. The first read of Components runs LoadComponents once, which
 * subscribes to device changes and then adds one source collection for each current device to the
 * shared aggregated collection. Each device's source is itself an aggregate of the component
 * collections of its heating sub-devices. GetNotOutOfSyncComponents filters that collection down
 * to components that a newly created repository has cached by id.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Collections.Specialized;

namespace Selsatia.Sollemex.Core.Components
{
	internal class ComponentProvider : IComponentProvider, IWeakEventListenerHost
	{
		private readonly IDevicesCollectionProvider deviceProvider;
		private readonly IComponentService componentsService;
		private readonly Lazy<AggregatedObservableCollection<IComponentModel>> componentsLazy;
		private readonly IRepositoryFactory repositoryFactory;

		public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

		public ComponentProvider(IDevicesCollectionProvider deviceProvider, IComponentService componentsService,
			IRepositoryFactory repositoryFactory)
		{
			this.deviceProvider = deviceProvider;
			this.componentsService = componentsService;
			this.repositoryFactory = repositoryFactory;
			this.componentsLazy = new Lazy<AggregatedObservableCollection<IComponentModel>>(LoadComponents);
		}

		public IObservableCollection<IComponentModel> Components => this.componentsLazy.Value;

		/// <summary>
		/// Starts with no sources. The lazy returns this same instance, and later device changes
		/// clear or refill it, so callers holding Components keep seeing the updates.
		/// </summary>
		private readonly AggregatedObservableCollection<IComponentModel> components = new AggregatedObservableCollection<IComponentModel>(Array.Empty<IObservableCollection<IComponentModel>>());

		public IEnumerable<IServiceObject> GetNotOutOfSyncComponents()
		{
			return Components.Where(NotOutOfSync);
		}

		private bool NotOutOfSync(IComponentModel arg)
		{
			// Each component check opens its own repository and disposes it after the lookup. A
			// null repository makes the component count as out of sync.
			using (var repository = repositoryFactory.CreateRepository())
			{
				return repository?.GetCachedModelById<IServiceObject>(arg.Id?.Id) != null;
			}
		}

		private AggregatedObservableCollection<IComponentModel> LoadComponents()
		{
			// Registers the change handler, with this provider as host, before the current devices
			// are added.
			ObserveDevices();
			InitDevices();
			return components;
		}

		private void ObserveDevices()
		{
			new CollectionObserverFactory().Observe(GetAllPhysicalDevices()).OnChangeDo(OnPhysicalDevicesAdded).Register(this);
		}

		private IObservableCollection<IPhysicalDeviceModel> GetAllPhysicalDevices()
		{
			return this.deviceProvider.GetAllPhysicalDevices();
		}

		private void InitDevices()
		{
			GetAllPhysicalDevices().ForEach(AddDeviceEntities);
		}

		private void OnPhysicalDevicesAdded(NotifyCollectionChangedEventArgs obj)
		{
			// Add appends new devices; removals and replacements rebuild the list from the current
			// devices.
			switch (obj.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var dev in obj.NewItems.OfType<IPhysicalDeviceModel>())
					{
						AddDeviceEntities(dev);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					// Per-device source collections are not kept by device, so one device cannot
					// be removed alone; every remaining device is added again instead.
					components.Clear();
					InitDevices();
					break;
				case NotifyCollectionChangedAction.Reset:
					// A reset clears the collection without adding devices back; they return only
					// through later Add notifications.
					components.Clear();
					break;
			}
		}

		private void AddDeviceEntities(IPhysicalDeviceModel device)
		{
			// For a device with two heating sub-devices, this is one aggregate over two component
			// collections, and it is added as a single source.
			IObservableCollection<IComponentModel> entities = new AggregatedObservableCollection<IComponentModel>(GetComponents(device));
			Add(entities);
		}

		private void Add(IObservableCollection<IComponentModel> entities)
		{
			components.AddSourceCollection(entities);
		}

		private IEnumerable<IObservableCollection<IComponentModel>> GetComponents(IPhysicalDeviceModel device)
		{
			// Only sub-devices whose ApplicationTypes contain Heating are used, and each one
			// yields one component collection from the component service.
			return
				deviceProvider.GetSubDevicesBy<ISubDeviceModel>(device, sub => sub.ApplicationTypes.Contains(ApplicationType.Heating),
						null)
					.Select(subDevice => componentsService.GetComponents(subDevice,
						null));
		}
	}
}
