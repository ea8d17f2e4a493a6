/*
 * Builds the device list for a functions library tab. It starts from all physical devices and
 * keeps those that have at least one sub-device whose application types include Visu. Each kept
 * device is wrapped in an item view model by the injected factory. The default WPF collection view
 * of that list is sorted by the device's entity name with live sorting on. A collection observer
 * re-announces HasItems whenever the list changes, and Dispose disposes every item view model
 * before the base class cleans up.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
	/// <summary>
	/// Adds the Visu device list and the view configuration to the shared library base, and exposes
	/// the base ghost and create commands through the interface.
	/// </summary>
	public class FunctionsLibraryTabViewModel : DeviceLibraryBaseViewModel,IFunctionsLibraryTabViewModel
	{
		private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
		
		public FunctionsLibraryTabViewModel(IBuildingAndDevicesViewConfiguration viewConfiguration, IDevicesCollectionProvider allDevicesCollectionProvider, ISelectedTreeItemViewModelCollectionProvider selectedItemProvider, IBuildingZoomViewModel zoomViewModel, IAsyncResultNotifier notifier, IActionMessage actionMessage
			, IViewModelCollectionFactory<IPhysicalDeviceModel, IVisuLibraryDeviceViewModel> viewModelFactory) 
			: base(selectedItemProvider, zoomViewModel, notifier, actionMessage)
		{
			ViewConfiguration = viewConfiguration;
			this.allDevicesCollectionProvider = allDevicesCollectionProvider;
			// The predicate uses Any over the sub-devices, so a device with no sub-devices is left
			// out. One matching sub-device is enough to keep a device.
			var filteredCollection =
				FilteredCollectionFactory.CreateStatic<IPhysicalDeviceModel>(
					allDevicesCollectionProvider.GetAllPhysicalDevices(),
					p => allDevicesCollectionProvider.GetSubDevices<ISubDeviceModel>(p).Any(subDevice => subDevice.ApplicationTypes.Contains(ApplicationType.Visu)));

			VisuDevices = viewModelFactory.Create(filteredCollection);
			// HasItems is computed and raises no notification of its own, so this observer is what
			// refreshes its bindings after an add or remove.
			new CollectionObserverFactory()
				.Observe(VisuDevices)
				.OnChangeDo(VisuDevicesChanged)
				.Register(this);

			// Sorting goes through the shared default view, so every control bound to VisuDevices
			// sees the same order without the underlying collection being reordered.
			var visuDeviceView = (ListCollectionView)CollectionViewSource.GetDefaultView(VisuDevices);
			// The property path reaches into each item's DeviceModel. With live sorting on,
			// renaming an entity moves its row without a rebuild.
			visuDeviceView.SortDescriptions.Add(new SortDescription($"{nameof(IVisuLibraryDeviceViewModel.DeviceModel)}.EntityName", System.ComponentModel.ListSortDirection.Ascending));
			visuDeviceView.IsLiveSorting = true;
		}

		public IBuildingAndDevicesViewConfiguration ViewConfiguration { get; }
		public IViewModelCollection<IVisuLibraryDeviceViewModel> VisuDevices { get => Get<IViewModelCollection<IVisuLibraryDeviceViewModel>>(nameof(VisuDevices)); set => Set(value, nameof(VisuDevices)); }
		/// <summary>
		/// Enumerates the collection on each read rather than caching a count.
		/// </summary>
		public bool HasItems => VisuDevices.Any();
		/// <summary>
		/// The null check covers disposal before the constructor has assigned VisuDevices.
		/// </summary>
		public override void Dispose()
		{
			if (VisuDevices != null)
			{
				foreach (var d in VisuDevices)
				{
					d.Dispose();
				}
			}

			base.Dispose();
		}

		/// <summary>
		/// These explicit interface members return the base class commands, so interface callers
		/// and the base share the same command instances.
		/// </summary>
		RelayCommand IDeviceLibraryBaseViewModel.AddGhostCommand => AddGhostCommand;
		RelayCommand IDeviceLibraryBaseViewModel.RemoveGhostCommand => RemoveGhostCommand;
		RelayCommand IDeviceLibraryBaseViewModel.CreateDeviceWithEnterOrDoubleClickCommand => base.CreateDeviceWithEnterOrDoubleClickCommand;

		/// <summary>
		/// The change arguments are ignored; any change at all triggers the notification.
		/// </summary>
		private void VisuDevicesChanged(NotifyCollectionChangedEventArgs c) => this.RaisePropertyChanged(() => HasItems, RaisePropertyChanged);
	}
}
