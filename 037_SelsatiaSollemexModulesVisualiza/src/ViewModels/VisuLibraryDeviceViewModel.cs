/*
 * Presents one physical device in the Visu library. It loads a catalog item view model in the
 * background: it waits for the available package collection to initialize, then looks up the
 * device's PackageId. It also replaces the device's product information with a name from the
 * localization service. The load runs once at construction. It runs again when the device's
 * firmware version changes, but only if the version differs from the loaded catalog's. It also
 * runs again when the package collection adds or removes a package that matches the current
 * catalog, or when no catalog is loaded yet. Display captions come from resources, and a feature
 * licensing button view model is created for the Functions context.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
	public class VisuLibraryDeviceViewModel : NotifyBindableBase, IVisuLibraryDeviceViewModel
	{
		/// <summary>
		/// Turns a package device model into the catalog item view model shown for this device.
		/// </summary>
		private readonly Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemViewModelCreator;
		/// <summary>
		/// Source of package device models, indexed by package id; its Add and Remove changes
		/// trigger reloads.
		/// </summary>
		private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
		private readonly ILocalizationService localizationService;
		/// <summary>
		/// Called once, in InitFunctionUsage, with the Functions context and this device.
		/// </summary>
		private readonly Func<DeviceFeatureLicenseContextType, IPhysicalDeviceModel, IFeatureLicensingButtonViewModel> featureLicenseButtonViewModelCreator;
		private readonly IDeviceIconReceiver deviceIconReceiver;
		/// <summary>
		/// Backing field for DeviceCatalogViewModel; null until a load returns a result, and null
		/// again if the package is not found.
		/// </summary>
		private IDeviceCatalogItemViewModel deviceCatalogViewModel;

		public VisuLibraryDeviceViewModel(IPhysicalDeviceModel deviceModel, IAvailableDevicePackageCollection availableDevicePackageCollection, Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemViewModelCreator, ILocalizationService localizationService, Func<DeviceFeatureLicenseContextType, IPhysicalDeviceModel, IFeatureLicensingButtonViewModel> featureLicenseButtonViewModelCreator, IDeviceIconReceiver deviceIconReceiver)
		{
			this.localizationService = localizationService;
			this.featureLicenseButtonViewModelCreator = featureLicenseButtonViewModelCreator;
			this.deviceIconReceiver = deviceIconReceiver;
			this.deviceCatalogItemViewModelCreator = deviceCatalogItemViewModelCreator;
			this.availableDevicePackageCollection = availableDevicePackageCollection;

			// This observer is registered before DeviceModel is assigned.
			new CollectionObserverFactory()
				.Observe(this.availableDevicePackageCollection)
				.OnChangeDo(DevicePackageCollectionChanged)
				.Register(this);

			DeviceModel = deviceModel;

			// Passing false skips the version comparison, so the first load always runs.
			SetDeviceCatalogViewModel(false);

			// show current language product name as default directly
			SetProductName();

			//Update the catalog view model if the version of the Device is changing.
			PropertyObserverFactory
				.CreateStatic(deviceModel, () => deviceModel.FirmwareVersion, _ => { SetDeviceCatalogViewModel(true); })
				.Register(this);
			// Device Information
			DeviceInformation = Resources.Resources.DeviceCatalogItemTitle; // Device Information
			DescriptionProductName = Resources.Resources.DeviceCatalogItemFieldDescriptionProductName; // Product Name
			DescriptionType = Resources.Resources.DeviceCatalogItemFieldDecsriptionType; // Type
			DescriptionFirmwareVersion = Resources.Resources.DeviceCatalogItemFieldDecsriptionFirmwareVersion; // Firmware Version
			DescriptionHardwareVersion = Resources.Resources.DeviceCatalogItemFieldDecsriptionHardwareVersion; // Hardware Version

			IsExpanded = true;
			IsVisible = true;
			// Automation id is fixed at construction from the logical name and does not follow
			// later changes.
			AutomationId = deviceModel.LogicalName;
			InitFunctionUsage();
		}

		public IDeviceCatalogItemViewModel DeviceCatalogViewModel
		{
			get => deviceCatalogViewModel;
			// Private setter raises the change itself, so every assignment during reloads reaches
			// the view.
			private set
			{
				deviceCatalogViewModel = value;
				RaisePropertyChanged(nameof(DeviceCatalogViewModel));
			}
		}

		public IPhysicalDeviceModel DeviceModel { get; set; }

		public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.Group;
		public string ProductName { get => Get<string>(); protected set => Set(value); }
		/// <summary>
		/// Set only by SetProductName. LoadLocalizationData updates ProductName but not this value.
		/// </summary>
		public string SortableValue { get; private set; }
		public SystemTypeEnum SystemType => DeviceModel.SystemType;
		public bool IsExpanded { get => Get<bool>(); set => Set(value); }
		#region DeviceInformation
		public string DeviceInformation { get; }
		public string DescriptionProductName { get; }
		public string DescriptionType { get; }
		public string DescriptionFirmwareVersion { get; }
		public string DescriptionHardwareVersion { get; }
		public string FirmwareVersionShort => DeviceModel.FirmwareVersion.ToThreeSegmentsVersionString();
		public Version FirmwareVersion => DeviceModel.FirmwareVersion;
		#endregion
		public bool IsVisible { get; }
		/// <inheritdoc />
		public bool IsUnusable => false;
		public IFeatureLicensingButtonViewModel FeatureLicensingInfo { get; private  set; }
		public string IconResource => deviceIconReceiver.GetDeviceIconResource(DeviceModel.Type);
		public string AutomationId { get;}
		public IIdObject Id => DeviceModel.Id;
		
		/// <summary>
		/// Returns null when DeviceModel does not implement T.
		/// </summary>
		public T GetModel<T>() where T : class => DeviceModel as T;

		/// <summary>
		/// Each call starts a new load task. It reads the task's Result now and again whenever
		/// Result changes, through a new observer registered on that task. Afterwards it re-raises
		/// the dependent catalog properties and refreshes the product name from DeviceModel.
		/// </summary>
		private void SetDeviceCatalogViewModel(bool checkForVersions = false)
		{
			// Example: the catalog was loaded for firmware 1.2.0 and the device now reports 1.3.0,
			// so the versions differ and the load runs. If both report 1.2.0, nothing happens.
			if (checkForVersions && !HasToUpdateCatalogViewModel())
			{
				return;
			}

			INotifyTaskCompletion<IDeviceCatalogItemViewModel> deviceCatalogViewModelTask = new NotifyTaskCompletion<IDeviceCatalogItemViewModel>(LoadDeviceCatalogItemViewModelAsync());

			PropertyObserverFactory
				.CreateStatic(deviceCatalogViewModelTask, () => deviceCatalogViewModelTask.Result, ignore => DeviceCatalogViewModel = deviceCatalogViewModelTask.Result)
				.Register(this);

			DeviceCatalogViewModel = deviceCatalogViewModelTask.Result;
			// For fast updating of the UI set the properties again, so the old view model is not interferring the view update.
			this.RaisePropertyChanged(() => DeviceCatalogViewModel, RaisePropertyChanged);

			SetProductName();
			this.RaisePropertyChanged(() => DeviceCatalogViewModel.FirmwareVersionShort, RaisePropertyChanged);
			this.RaisePropertyChanged(() => DeviceCatalogViewModel.Functions, RaisePropertyChanged);
			this.RaisePropertyChanged(() => DeviceCatalogViewModel.Components, RaisePropertyChanged);
		}

		private bool HasToUpdateCatalogViewModel()
		{
			// A missing catalog always counts as needing an update, so the null case never reaches
			// the Equals call.
			return DeviceCatalogViewModel == null || !DeviceCatalogViewModel.FirmwareVersion.Equals(DeviceModel.FirmwareVersion);
		}

		/// <summary>
		/// Waits for the package collection to initialize before indexing it, so the lookup never
		/// runs on an uninitialized collection. Returns null when no package device matches.
		/// </summary>
		private async Task<IDeviceCatalogItemViewModel> LoadDeviceCatalogItemViewModelAsync()
		{
			await availableDevicePackageCollection.InitializeAsync();

			var packageId = DeviceModel.PackageId;
			var packageDevice = availableDevicePackageCollection[packageId];
			if (packageDevice != null)
			{
				var deviceCatalogItemViewModel = deviceCatalogItemViewModelCreator(packageDevice);
				// Links the catalog entry back to this physical device.
				deviceCatalogItemViewModel.PhysicalDeviceId = DeviceModel.Id;

				// Load the localization of the device from the package directly
				// this will contain the correct translation as well as the current fw version
				await LoadLocalizationData(DeviceModel);

				return deviceCatalogItemViewModel;
			}
			return null;
		}

		private async Task LoadLocalizationData(IPhysicalDeviceModel deviceModel)
		{
			// Nothing changes when the service returns null, and the existing product information
			// stays.
			var currentPackageDevice = await this.localizationService.GetPackageDeviceModelAsync(deviceModel.PackageId);
			if (currentPackageDevice != null)
			{
				string productName = currentPackageDevice.Name;
				// Builds new product information for the current UI culture from the package name
				// and order number. It replaces the device's ProductInformation as a whole.
				ProductInfo productInfo = new ProductInfo(CultureInfoHelper.UiCultureName, productName, currentPackageDevice.OrderNumber);
				DeviceModel.ProductInformation = productInfo;
				//Update the ProductName-info
				ProductName = productInfo.ProductName;
			}
		}

		private void SetProductName()
		{
			// Chained assignment, so ProductName and SortableValue both take the device's current
			// product name.
			this.ProductName = SortableValue = DeviceModel.ProductInformation.ProductName;
		}

		private void DevicePackageCollectionChanged(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// Only Add and Remove are handled. Replace, Move and Reset changes are ignored.
			switch (notifyCollectionChangedEventArgs.Action)
			{
				case NotifyCollectionChangedAction.Add:
					CheckForUpdatedDevicePackage(notifyCollectionChangedEventArgs.NewItems.OfType<IPackageDeviceModel>().ToList());
					break;
				case NotifyCollectionChangedAction.Remove:
					CheckForUpdatedDevicePackage(notifyCollectionChangedEventArgs.OldItems.OfType<IPackageDeviceModel>().ToList());
					break;
			}
		}

		private void CheckForUpdatedDevicePackage(IEnumerable<IPackageDeviceModel> packageDeviceModels)
		{
			foreach (var packageDeviceModel in packageDeviceModels)
			{
				// This calls the method without the version check, so a match always reloads. An
				// event with several matching items starts one load per item.
				if (DeviceCatalogViewModel == null || DeviceCatalogViewModel.Model.PackageId.Equals(packageDeviceModel.PackageId))
				{
					SetDeviceCatalogViewModel();
				}
			}
		}

		private void InitFunctionUsage()
		{
			// The Functions context selects which licensing button is built for this device.
			FeatureLicensingInfo=featureLicenseButtonViewModelCreator.Invoke(DeviceFeatureLicenseContextType.Functions, DeviceModel);
		}
	}
}
