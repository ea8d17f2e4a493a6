/*
 * Drives the intercom setup dialog. It keeps a list of item view models for the paired devices
 * whose package offers the DevicesIP feature, and a collection observer keeps that list in step
 * with the paired-device collection. A property observer on each item's IsOperable re-evaluates
 * whether setup may run and picks the tooltip. Running setup sends a password call through the
 * intercom service, sets the overall success or failure flags, and hands each returned result to
 * the matching list item. The observers are rebuilt whenever the list changes, so they track the
 * current items only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.DeviceIntercom;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.ViewModel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
	public class IntercomDeviceListViewModel : DialogViewModelBase<string>, IIntercomDeviceListViewModel
	{
		private readonly IFeatureService featureService;
		private readonly IPackageService packageService;

		private readonly IStatefulConnectionPool statefulConnectionPool;
		private readonly Func<IPhysicalDeviceModel, IStatefulDeviceConnection, IIntercomDeviceViewModel> intercomDeviceViewModelCreator;
		private readonly IDeviceIntercomService deviceIntercomService;

		private bool setupInProgress;

		private IObservableCollection<IPhysicalDeviceModel> pairedDevices;

		public IntercomDeviceListViewModel(IDevicesCollectionProvider devicesCollectionProvider,
			IFeatureService featureService,
			IPackageService packageService,
			IStatefulConnectionPool statefulConnectionPool,
			Func<IPhysicalDeviceModel, IStatefulDeviceConnection, IIntercomDeviceViewModel> intercomDeviceViewModelCreator,
			IDeviceIntercomService deviceIntercomService)
		{
			this.ViewName = "SetupIntercomDialog";

			this.featureService = featureService;
			this.packageService = packageService;

			this.statefulConnectionPool = statefulConnectionPool;
			this.intercomDeviceViewModelCreator = intercomDeviceViewModelCreator;
			this.deviceIntercomService = deviceIntercomService;

			// The observer is registered before the first fill, so changes from here on reach
			// UpdateDevices; the feature check is awaited synchronously through Result.
			this.pairedDevices = devicesCollectionProvider.GetAllPairedDevices();
			new CollectionObserverFactory().Observe(this.pairedDevices)
				.OnChangeDo(this.UpdateDevices).Register(this);

			this.pairedDevices
				.Where(device => this.featureService.IsFeatureAvailable(this.packageService.GetDevice(device.PackageId), FeatureEnum.DevicesIP).Result)
				.Select(device => this.intercomDeviceViewModelCreator(device, this.statefulConnectionPool.GetConnection(device.DeviceId)))
				.ForEach(this.devices.Add);

			// Must run after the list is filled, or no item would be observed.
			this.RefreshPropertyObserver();
			this.SetupIntercom = new RelayCommand(async ignore => await this.ExecuteSetupIntercom(), ignore => this.CanExecuteSetupIntercom());
			this.CloseDialog = new RelayCommand(ignore => this.ExecuteCloseDialog(), ignore => this.CanExecuteCloseDialog());

			// Called only after SetupIntercom is assigned, because it raises CanExecuteChanged on
			// that command; it also sets the first tooltip.
			DeviceOperablilityChanged();
		}

		#region IDialogViewModel<string> Members

		public IEnumerable<IIntercomDeviceViewModel> Devices => this.devices;

		public bool SetupSuccess
		{
			get => this.Get<bool>();
			private set => this.Set(value);
		}

		public bool SetupFailure
		{
			get => this.Get<bool>();
			private set => this.Set(value);
		}

		public string SetupIntercomToolTip { get; private set; }

		public ICommand SetupIntercom { get; }
		public ICommand CloseDialog { get; }

		/// <summary>
		/// A null device gives false. A device of another type makes the direct cast throw, because
		/// the null-conditional only guards null.
		/// </summary>
		private static bool IsSameDevice(IDeviceOperationResult result, IIntercomDeviceViewModel deviceItem)
		{
			return ((IPhysicalDeviceModel)result.Device)?.DeviceId.Equals(deviceItem.Model.DeviceId) ?? false;
		}

		#endregion

		#region Private

		/// <summary>
		/// Cleared and refilled by RefreshPropertyObserver each time the list changes.
		/// </summary>
		private readonly ICollection<IWeakEventListener> connectionPropertiesObservers = new WeakEventListenerCollection();

		private readonly IList<IIntercomDeviceViewModel> devices = new List<IIntercomDeviceViewModel>();

		/// <summary>
		/// Add and Remove patch the list in place; any other action rebuilds it from scratch.
		/// </summary>
		private void UpdateDevices(NotifyCollectionChangedEventArgs eventArgs)
		{
			switch (eventArgs.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{
						var newItems = eventArgs.NewItems;
						// NewItems can be null, so the Add branch skips the update in that case.
						if (newItems != null)
						{
							newItems
								.OfType<IPhysicalDeviceModel>()
								.Where(device => this.featureService.IsFeatureAvailable(this.packageService.GetDevice(device.PackageId), FeatureEnum.DevicesIP).Result)
								.Select(device => this.intercomDeviceViewModelCreator(device, this.statefulConnectionPool.GetConnection(device.DeviceId)))
								.ForEach(this.devices.Add);
						}
						break;
					}
				case NotifyCollectionChangedAction.Remove:
					{
						var removedDeviceModels = eventArgs.OldItems.OfType<IPhysicalDeviceModel>().ToArray();
						// ToArray takes a snapshot of the matches first, so items are not removed
						// from the list while it is being enumerated.
						this.devices.Where(device => removedDeviceModels.Contains(device.Model)).ToArray().ForEach(removeViewModel => this.devices.Remove(removeViewModel));
						break;
					}
				// Every other action, such as Reset, Replace or Move, rebuilds the list from
				// the whole paired-device collection.
				default:
					{
						this.devices.Clear();
						this.pairedDevices
							.OfType<IPhysicalDeviceModel>()
							.Where(device => this.featureService.IsFeatureAvailable(this.packageService.GetDevice(device.PackageId), FeatureEnum.DevicesIP).Result)
							.Select(device => this.intercomDeviceViewModelCreator(device, this.statefulConnectionPool.GetConnection(device.DeviceId)))
							.ForEach(this.devices.Add);
						break;
					}
			}

			// After any change the observers, command state, tooltip and Devices binding are
			// refreshed, in that order.
			this.RefreshPropertyObserver();
			this.DeviceOperablilityChanged();
			this.RaisePropertyChanged(() => this.Devices, base.RaisePropertyChanged);
		}

		private async System.Threading.Tasks.Task ExecuteSetupIntercom()
		{
			try
			{
				// The flag makes CanExecuteSetupIntercom return false until the finally block
				// clears it.
				this.setupInProgress = true;
				await EvaluateSetup();
			}
			catch (Exception)
			{
				// Any exception from the service is shown as a failed setup, with the success flag
				// cleared.
				this.SetupSuccess = false;
				this.SetupFailure = true;
			}
			finally
			{
				this.setupInProgress = false;
				// Re-queries the command so it can be enabled again once the flag is cleared.
				this.SetupIntercom.RaiseCanExecuteChanged();
			}
		}

		private bool CanExecuteSetupIntercom()
		{
			// All is true on an empty list, so with no listed devices the command is enabled
			// whenever no setup is running.
			return (!this.setupInProgress) && this.Devices.All(device => device.IsOperable);
		}

		private void ExecuteCloseDialog()
		{
			this.Close(String.Empty);
		}

		private bool CanExecuteCloseDialog()
		{
			return true;
		}

		private void RefreshPropertyObserver()
		{
			this.connectionPropertiesObservers.Clear();
			this.Devices.ForEach(device => this.connectionPropertiesObservers.Add(PropertyObserverFactory.CreateStatic(device, () => device.IsOperable, ignore => this.DeviceOperablilityChanged(), false)));
		}

		private async System.Threading.Tasks.Task EvaluateSetup()
		{
			this.ResetDeviceErrorInformation();

			// Passes every paired device, including those left out of the list by the feature
			// filter.
			var deviceOperationResults = await this.deviceIntercomService.SetPassword(this.pairedDevices.ToArray());
			this.HandleDeviceResults(deviceOperationResults);
		}

		/// <summary>
		/// Clears earlier results so a previous error does not stay on an item before new results
		/// come in.
		/// </summary>
		private void ResetDeviceErrorInformation()
		{
			this.devices.ForEach(device => device.OperationResult = null);
		}

		private void SetResultOnDevices(IEnumerable<IDeviceOperationResult> deviceOperationResults)
		{
			foreach (var deviceOperationResult in deviceOperationResults)
			{
				// Results that match no listed device are skipped.
				var logicalDevice = this.devices.FirstOrDefault(device => IsSameDevice(deviceOperationResult, device));
				if (logicalDevice != null)
				{
					logicalDevice.OperationResult = deviceOperationResult;
				}
			}
		}

		private void HandleDeviceResults(IEnumerable<IDeviceOperationResult> deviceOperationResults)
		{
			this.SetupSuccess = this.DidAllDevicesReturnSuccess(deviceOperationResults);
			this.SetupFailure = !this.SetupSuccess;
			this.SetResultOnDevices(deviceOperationResults);
		}

		private bool DidAllDevicesReturnSuccess(IEnumerable<IDeviceOperationResult> deviceOperationResults)
		{
			// An empty result set counts as success. Three results with one Error true give false.
			return deviceOperationResults.All(result => result.Error == false);
		}

		private void DeviceOperablilityChanged()
		{
			this.SetupIntercom.RaiseCanExecuteChanged();

			// With three items and two operable, the "some not ready" text is chosen. With none
			// operable, the "all not ready" text is chosen. An empty list takes the "all online"
			// branch.
			this.SetupIntercomToolTip = this.Devices.All(device => device.IsOperable)
				? global::Selsatia.Sollemex.Resources.Resources.IntercomMessageAllDevicesOnline
				: this.Devices.Any(device => device.IsOperable)
					? global::Selsatia.Sollemex.Resources.Resources.IntercomMessageSomeDeviceNotReady
					: global::Selsatia.Sollemex.Resources.Resources.IntercomMessageAllDevicesNotReady;
		}

		#endregion
	}
}
