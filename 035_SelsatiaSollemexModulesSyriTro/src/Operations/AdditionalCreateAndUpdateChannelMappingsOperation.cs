using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
	/// <summary>
	/// Handles creation of new channel mappings when a device is added or updated.
	/// </summary>
	public class AdditionalCreateAndUpdateChannelMappingsOperation : IAdditionalCreateDeviceOperation, IAdditionalUpdateDeviceOperation
	{
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(AdditionalCreateAndUpdateChannelMappingsOperation));

		private readonly IFeatureDefinitionsService featureDefinitionsService;

		private readonly IDevicesCollectionProvider devicesCollectionProvider;

		private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

		private readonly IChannelMappingService channelMappingService;

		private readonly IFeatureService featureService;

		private readonly IChannelService channelService;
			
		/// <summary>
		/// Initializes a new instance of the <see cref="AdditionalCreateAndUpdateChannelMappingsOperation"/> class.
		/// </summary>
		public AdditionalCreateAndUpdateChannelMappingsOperation(IFeatureDefinitionsService featureDefinitionsService, IDevicesCollectionProvider devicesCollectionProvider, IAvailableDevicePackageCollection availableDevicePackageCollection, IChannelMappingService channelMappingService, IFeatureService featureService, IChannelService channelService)
		{
			this.featureDefinitionsService = featureDefinitionsService;
			this.devicesCollectionProvider = devicesCollectionProvider;
			this.availableDevicePackageCollection = availableDevicePackageCollection;
			this.channelMappingService = channelMappingService;
			this.featureService = featureService;
			this.channelService = channelService;
		}

		/// <summary>
		/// Checks whether the <see cref="Execute(IRepository, IPhysicalDeviceModel, ISubDeviceModel)"/> operation can be executed.
		/// </summary>
		public bool CanExecute(ISubDeviceModel subDeviceModel, IRepository repositoryWithNewItems = null)
		{
			// Only a repository with new items can resolve the physical device of a sub device
			// that is not yet saved; any other repository, or null, skips the package check.
			if (repositoryWithNewItems is IRepositoryWithNewItems repositoryWithNotifier)
			{
				var physicalDevice = devicesCollectionProvider.GetPhysicalDeviceBySubDevice(subDeviceModel, repositoryWithNotifier);
				if (physicalDevice != null)
				{
					// The package id may name no available package, so the lookup can yield null
					// and the check then falls through to the default below.
					var devicePackage = availableDevicePackageCollection[physicalDevice.PackageId];
					if (devicePackage != null)
					{
						return IsSyriTroPackage(devicePackage);
					}
				}
			}

			Log.Debug("There is no repository given or it's no repository with new items decorator.\nTherefore nothing is checked here.");

			// Without a usable repository, device or package the operation is allowed to run, so
			// the caller must not treat true as proof of a SyriTro package.
			return true;
		}

		/// <summary>
		/// Executes method. Creates channel mappings for each channel in all changed SyriTro devices.
		/// </summary>
		public void Execute(IRepository repositoryWithNewItems, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel, IProjectModel projectModel)
		{
			this.Execute(repositoryWithNewItems, deviceModel, subDeviceModel);
		}

		/// <summary>
		/// Executes method. Creates channel mappings for each channel in all changed SyriTro devices.
		/// </summary>
		public void Execute(IRepository repositoryWithNewItems, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel)
		{
			// The device being created is appended after the devices from the collection, so it is
			// included even when it is not yet registered there; if it is already registered, it
			// appears twice.
			var allPhysicalSyriTroDevices = GetSyriTroDevices(deviceModel).ToArray();

			// When the new sub device is itself the feature master, every SyriTro device may now
			// map to its features, so mappings are rebuilt for all of them, including the new one.
			if (subDeviceModel != null && subDeviceModel.IsFeatureMaster)
			{
				foreach (var physicalDevice in allPhysicalSyriTroDevices)
				{
					CreateChannelMappings(physicalDevice, repositoryWithNewItems, allPhysicalSyriTroDevices);
				}

				return;
			}

			// Otherwise only the new device gets mappings, and only when some feature master
			// already exists; with no master there is nothing to map to.
			if (ProjectContainsFeatureMasterDevice(repositoryWithNewItems))
			{
				CreateChannelMappings(deviceModel, repositoryWithNewItems, allPhysicalSyriTroDevices);

				return;
			}

			Log.Debug("No FeatureMaster device found.");
		}
			
		/// <summary>
		/// Checks whether the operation can be executed while updating a device.
		/// </summary>
		public bool CanExecute(IPhysicalDeviceModel deviceToUpdate, Version oldDeviceFirmwareVersion, IPackageDeviceModel devicePackageModel)
		{
			return this.IsSyriTroPackage(devicePackageModel);
		}

		/// <summary>
		/// Creates the channel mappings of an updated SyriTro device, of all SyriTro devices when it holds the feature master.
		/// </summary>
		public void Execute(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel devicePackageModel, IRepository repository, IEnumerable<IChannelModel> newCreatedChannels, IEnumerable<IChannelModel> removedChannels)
		{
			this.Execute(repository, deviceToUpdate, devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(deviceToUpdate, repository).FirstOrDefault(subDevice => subDevice.IsFeatureMaster));
		}

		/// <summary>
		/// Creates channel mappings for each channel in a SyriTro device.
		/// </summary>
		/// <param name="physicalDevice">
		/// SyriTro device.
		/// </param>
		/// <param name="repositoryWithNewItems">
		/// Repository with new items.
		/// </param>
		/// <param name="allPhysicalDevices">
		/// All physical SyriTro devices.
		/// </param>
		private void CreateChannelMappings(IPhysicalDeviceModel physicalDevice, IRepository repositoryWithNewItems, params IPhysicalDeviceModel[] allPhysicalDevices)
		{
			// Materialized once so each provided feature below reuses the same channel list
			// instead of querying the service again.
			var deviceChannels = this.channelService.GetChannels(physicalDevice, repositoryWithNewItems).ToArray();

			// The pattern match also filters out a missing package, missing cross device features
			// or a null feature list, in which case no mapping is created.
			if (availableDevicePackageCollection[physicalDevice.PackageId]?.CrossDeviceFeatures?.DeviceFeatures.ProvidedFeatures is IPackageProvidedFeature[] providedFeatures)
			{
				foreach (var providedFeature in providedFeatures)
				{
					CreateChannelMapping(physicalDevice, repositoryWithNewItems, providedFeature, allPhysicalDevices, deviceChannels);
				}
			}
		}

		/// <summary>
		/// Creates a channel mapping for a SyriTro device.
		/// </summary>
		/// <param name="deviceToCreateOrUpdateUpdate">
		/// SyriTro device.
		/// </param>
		/// <param name="repositoryWithNewItems">
		/// Repository with new items.
		/// </param>
		/// <param name="providedFeature">
		/// Provided feature to check for featured channels based on URN.
		/// </param>
		/// <param name="devicesToCheck">
		/// All devices that could possibly host a feature instance for the given channel.
		/// </param>
		/// <param name="deviceChannels">
		/// Available channels on given device.
		/// </param>
		private void CreateChannelMapping(IPhysicalDeviceModel deviceToCreateOrUpdateUpdate, IRepository repositoryWithNewItems, IPackageProvidedFeature providedFeature, IPhysicalDeviceModel[] devicesToCheck, IChannelModel[] deviceChannels)
		{
			// A featured channel matches by TypeUrn when it has one; only when its TypeUrn is
			// empty does it fall back to matching by name against the provided feature's featured
			// channels.
			if (this.featureDefinitionsService.TryGetSupportedFeature(featuredChannel => featuredChannel != null &&(!string.IsNullOrEmpty(featuredChannel.TypeUrn) && featuredChannel.TypeUrn.Equals(providedFeature.TypeUrn) || string.IsNullOrEmpty(featuredChannel.TypeUrn) && providedFeature.FeaturedChannels.Any(channel => channel.Name.Equals(featuredChannel.Name))), deviceToCreateOrUpdateUpdate, out var supportedFeatureResult, repositoryWithNewItems, devicesToCheck))
			{
				// A mapping is created only when exactly one device channel carries the supported
				// feature's channel name; zero or several candidates are logged and skipped, so
				// nothing is mapped ambiguously.
				var currentChannels = deviceChannels.Where(deviceChannel => deviceChannel.LogicalName.Equals(supportedFeatureResult.Channel.Name)).ToArray();
				if (currentChannels != null)
				{
					if (currentChannels.Length == 1)
					{
						this.channelMappingService.Create(currentChannels.Single(), supportedFeatureResult, repositoryWithNewItems);
					}		
					else if (currentChannels.Length > 1)
					{
						Log.Debug("Too many candidates for unique 'Channel.LogicalName' is '" + supportedFeatureResult.Channel.Name + "'.");
					}
					else
					{
						Log.Debug("No candidate for unique 'Channel.LogicalName' is '" + supportedFeatureResult.Channel.Name + "'.");
					}
				}
			}
		}
			
		/// <summary>
		/// Gets all SyriTro devices.
		/// </summary>
		/// <param name="physicalDeviceModel">
		/// The physical device.
		/// </param>
		private IEnumerable<IPhysicalDeviceModel> GetSyriTroDevices(IPhysicalDeviceModel physicalDeviceModel)
		{
			// Devices without an available package are excluded by IsSyriTroDevice; a null device
			// collection counts as empty.
			return (this.devicesCollectionProvider.GetAllPhysicalDevices()?.Where(this.IsSyriTroDevice).ToArray() ?? Array.Empty<IPhysicalDeviceModel>())
				.Concat(new[] { physicalDeviceModel });
		}

		/// <summary>
		/// Checks whether the <see cref="IPhysicalDeviceModel"/> is a SyriTro device or not.
		/// </summary>
		/// <param name="physicalDeviceModel">
		/// Physical device to check.
		/// </param>
		private bool IsSyriTroDevice(IPhysicalDeviceModel physicalDeviceModel)
		{
			var devicePackage = this.availableDevicePackageCollection[physicalDeviceModel.PackageId];
			return devicePackage != null && IsSyriTroPackage(devicePackage);
		}

		/// <summary>
		/// Checks whether the given device package is a SyriTro package based on the given <see cref="IPackageDeviceModel"/>.
		/// </summary>
		/// <param name="devicePackage">
		/// Device package to check.
		/// </param>
		private bool IsSyriTroPackage(IPackageDeviceModel devicePackage)
		{
			// A package qualifies only if it offers Light or BlindRollerShutter and also provides
			// at least one cross device feature; either condition alone is not enough.
			if (this.featureService.GetFeatureAvailability(devicePackage, FeatureEnum.Light) || this.featureService.GetFeatureAvailability(devicePackage, FeatureEnum.BlindRollerShutter))
			{
				var providedFeatures = devicePackage.CrossDeviceFeatures?.DeviceFeatures?.ProvidedFeatures;
				return providedFeatures?.Any() ?? false;
			}

			return false;
		}

		/// <summary>
		/// Receives all channel mappings from all SyriTro devices.
		/// </summary>
		/// <param name="repository">
		/// Repository with all devices.
		/// </param>
		/// <returns>See method summary.</returns>
		private IChannelMappingModel[] GetAllChannelMappingModels(IRepository repository)
		{
			var featureMasterDevice = this.GetFeatureMasterDevice(repository);
			if (featureMasterDevice != null)
			{
				return repository.GetAssociatedEntities<IChannelMappingModel>(
					featureMasterDevice,
					QualifiedName.ChannelMapping2DeviceAssociation).ToArray();
			}

			return Array.Empty<IChannelMappingModel>();
		}

		/// <summary>
		/// Returns the first SyriTro device with a feature master subdevice.
		/// </summary>
		/// <param name="repository">
		/// Repository with all devices.
		/// </param>
		/// <returns>See method summary.</returns>
		private IPhysicalDeviceModel GetFeatureMasterDevice(IRepository repository)
		{
			var physicalDevices = this.devicesCollectionProvider.GetAllPhysicalDevices();
			// SingleOrDefault throws if more than one device has a feature master sub device, so
			// this relies on a project holding at most one master.
			return physicalDevices == null ? null : physicalDevices.SingleOrDefault(phyDev => this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(phyDev, repository).Any(subDev => subDev.IsFeatureMaster));
		}
		

		/// <summary>
		/// Checks whether a feature master device exists in the project.
		/// </summary>
		/// <param name="repository">
		/// Repository with all devices.
		/// </param>
		/// <returns>See method summary.</returns>
		private bool ProjectContainsFeatureMasterDevice(IRepository repository)
		{
			var physicalDevices = this.devicesCollectionProvider.GetAllPhysicalDevices();
			// Like GetFeatureMasterDevice, this inspects every sub device of each physical device;
			// a null sub device collection is treated as having no master.
			return physicalDevices != null && physicalDevices.Any(physicalDevice => this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDevice, repository)?.Any(subDev => subDev != null && subDev.IsFeatureMaster) == true);
		}
	}
}
