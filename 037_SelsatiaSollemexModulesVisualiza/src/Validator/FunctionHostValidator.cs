using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Properties;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.Visualization.Validator
{
	/// <summary>
	/// Project check that warns once, at building-root level, based on the NoVisuHost feature and
	/// VISUHOST application types of the packages of all physical devices.
	/// </summary>
	public class FunctionHostValidator : ValidatorBase, IValidator
	{
		private static readonly string ErrorSourceFunction = Resources.Resources.FunctionDatapointValidatorHeaderName;
		private static readonly string VisuHostIsMissing = Properties.Resources.FunctionHostValidatorMissingHostMessage;

		private readonly IFunctionService functionService;
		private readonly IDevicesCollectionProvider devicesCollectionProvider;
		private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
		private readonly IFeatureService featureService;
		private readonly IBuildingStructureExtractor buildingStructureExtractor;

		public FunctionHostValidator(
			IFunctionService functionService,
			IDevicesCollectionProvider devicesCollectionProvider,
			IAvailableDevicePackageCollection availableDevicePackageCollection,
			IFeatureService featureService,
			IBuildingStructureExtractor buildingStructureExtractor)
		{
			this.functionService = functionService;
			this.devicesCollectionProvider = devicesCollectionProvider;
			this.availableDevicePackageCollection = availableDevicePackageCollection;
			this.featureService = featureService;
			this.buildingStructureExtractor = buildingStructureExtractor;
		}

		protected override void ValidateInternal()
		{
			// Projects without functions produce no message, and device packages are not resolved
			// at all.
			if (this.DoesProjectContainAnyFunctions())
			{
				var physicalDevices = this.devicesCollectionProvider.GetAllPhysicalDevices().ToArray();
				// One package entry per physical device, so several devices sharing a package id
				// yield repeated entries; the Any checks below are unaffected by duplicates.
				var devicePackages = physicalDevices.Select(device => this.availableDevicePackageCollection[device.PackageId]).ToArray();

				// Warns only when at least one package reports the NoVisuHost feature and no package
				// has a VISUHOST subdevice without that feature. An empty device list satisfies
				// neither side and gives no warning.
				if (this.IsAnyPackageNoVisuHost(devicePackages) && !this.IsAnyPackageVisuHost(devicePackages))
				{
					// No single function or device is at fault, so the message navigates to the
					// building root.
					var navigationRequestList = this.buildingStructureExtractor.GetNavigationRequestToBuildingRoot("ProjectCheck").ToList();
					this.Add(new ValidationMessage(ErrorSourceFunction, ErrorLevel.Warning, VisuHostIsMissing, navigationRequestList));
				}
			}
		}

		private bool DoesProjectContainAnyFunctions()
		{
			return this.functionService.GetFunctions().Any();
		}

		private bool IsAnyPackageNoVisuHost(params IPackageDeviceModel[] packages)
		{
			// Blocks on the feature query via Result; the query runs once per package until one
			// matches.
			return packages.Any(package => this.featureService.IsFeatureAvailable(package, FeatureEnum.NoVisuHost).Result);
		}

		private bool IsAnyPackageVisuHost(params IPackageDeviceModel[] packages)
		{
			// A package counts here only if it has a VISUHOST subdevice and itself lacks the
			// NoVisuHost feature.
			return packages.Any(package => package.SubDevices.Any(subDevice => subDevice.Applications.ApplicationTypes.Contains(ApplicationType.VisuServer) && !this.featureService.IsFeatureAvailable(package, FeatureEnum.NoVisuHost).Result));
		}
	}
}
