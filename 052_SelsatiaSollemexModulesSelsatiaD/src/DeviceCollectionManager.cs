/*
 * Keeps two linked collections for the open project: the discovered devices not yet paired with
 * any commissioning item, and view models for the commissioning items themselves. The constructor
 * subscribes to the project close and open events and then builds both collections once. Each
 * project open rebuilds them from the provider's current commissioning items. While a project is
 * open, any change in the assigned collection refreshes the new-device filter. Closing the project
 * unregisters both collections and detaches that handler.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

using Prism.Events;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal;
using ClosingProjectEvent = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEvent;
using ClosingProjectEventArgs = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEventArgs;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice
{
	/// <summary>
	/// This class provides the newly discovered and the assigned devices
	/// </summary>
	public class DeviceCollectionManager : IDeviceCollectionManager
	{
		#region fields

		private readonly IFilteredCollectionFactory filteredCollectionFactory;
		private readonly Core.Contracts.IViewModelCollectionFactory<ICommissioningItemModel, ICommissioningItemViewModel> viewModelCollectionFactory;
		private readonly IDiscoveredDeviceViewModelCollection discoveredDevices;
		private readonly ICommissioningItemModelProvider commissioningItemModelProvider;

		/// <summary>
		/// Rebuilt by every Initialize call, so NewDevices returns a different instance after each
		/// project open.
		/// </summary>
		private IFilteredCollection< IDiscoveredDeviceViewModel > allNotPairedDiscoveredDeviceViewModels;
		/// <summary>
		/// Starts as an empty collection so AssignedDevices is not null before any commissioning
		/// items exist. Initialize replaces it only when the provider has items; otherwise the
		/// earlier instance stays.
		/// </summary>
		private IViewModelCollection< ICommissioningItemViewModel > assignedDevices = new ViewModelCollection< ICommissioningItemModel, ICommissioningItemViewModel >();

		#endregion

		#region constructor

		public DeviceCollectionManager(
			IDiscoveredDeviceViewModelCollection discoveredDevices,
			ICommissioningItemModelProvider commissioningItemModelProvider,
			IFilteredCollectionFactory filteredCollectionFactory,
			IEventAggregator eventAggregator,
			Core.Contracts.IViewModelCollectionFactory<ICommissioningItemModel, ICommissioningItemViewModel> viewModelCollectionFactory)
		{
			this.discoveredDevices = discoveredDevices;
			this.commissioningItemModelProvider = commissioningItemModelProvider;

			this.viewModelCollectionFactory = viewModelCollectionFactory;
			this.filteredCollectionFactory = filteredCollectionFactory;

			eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe( OnCloseProject );
			eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe( ( ignoredArgs ) => OnOpenProject() );

			Initialize();
		}

		#endregion

		#region properties

		public IFilteredCollection< IDiscoveredDeviceViewModel > NewDevices
		{
			get
			{
				return allNotPairedDiscoveredDeviceViewModels;
			}
		}

		public IViewModelCollection< ICommissioningItemViewModel > AssignedDevices
		{
			get
			{
				return assignedDevices;
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Refreshes NewDevices whenever the assigned list changes, so a device just paired with a
		/// commissioning item is filtered out again.
		/// </summary>
		private void AssignedDevicesCollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			allNotPairedDiscoveredDeviceViewModels.Refresh();
		}

		/// <summary>
		/// The predicate captures the commissioning item collection read here, so it keeps testing
		/// that collection until the next Initialize. A discovered device passes when no item's
		/// Device.DeviceId equals its Model.Uid. With items for ids A and B, a device with Uid C is
		/// listed and one with Uid A is hidden; a null or empty collection lets every device
		/// through.
		/// </summary>
		private IFilteredCollection< IDiscoveredDeviceViewModel > SetupNewDevicesList( IDiscoveredDeviceViewModelCollection discoveredDevices )
		{
			IObservableCollection<ICommissioningItemModel> commissioningItemModels = this.commissioningItemModelProvider.CommissioningItems;
			return filteredCollectionFactory.Create< IDiscoveredDeviceViewModel >( discoveredDevices, (discoveredDeviceViewModel) => ( commissioningItemModels == null || commissioningItemModels.All( ( deviceModel ) => ( deviceModel.Device.DeviceId != discoveredDeviceViewModel.Model.Uid ) ) ) );
		}

		private void OnCloseProject(ClosingProjectEventArgs closingProjectEventArgs)
		{
			this.AssignedDevices.Unregister();
			this.allNotPairedDiscoveredDeviceViewModels.Unregister();

			if (this.AssignedDevices != null)
			{
				this.AssignedDevices.CollectionChanged -= this.AssignedDevicesCollectionChanged;
			}
		}

		private void OnOpenProject()
		{
			this.Initialize();
		}

		private void Initialize()
		{
			this.allNotPairedDiscoveredDeviceViewModels = this.SetupNewDevicesList(this.discoveredDevices);

			if (this.commissioningItemModelProvider.CommissioningItems != null)
			{
				this.assignedDevices = this.viewModelCollectionFactory.Create(this.commissioningItemModelProvider.CommissioningItems);
                this.AssignedDevices.CollectionChanged += this.AssignedDevicesCollectionChanged;
			}
		}

		#endregion
	}
}
