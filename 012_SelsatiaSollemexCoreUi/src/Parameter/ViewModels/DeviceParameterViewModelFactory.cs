/*
 * Builds the parameter view models for one physical device by looking up its package in the
 * available package collection and fetching its sub devices. Each sub device is matched to a
 * package sub device by system type, and the match is handed to the combined factory. The per sub
 * device results are flattened into one array. A missing package or sub device list is logged and
 * yields null, and so does a device whose sub devices produce no view models.
 */
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels {
	public class DeviceParameterViewModelFactory : IDeviceParameterViewModelFactory {
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DeviceParameterViewModelFactory));
		private readonly IDevicesCollectionProvider devicesCollectionProvider;
		private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
		private readonly ILocalizationService localizationService;
		private readonly ICombinedParameterViewModelFactory parameterViewModelFactory;

		public DeviceParameterViewModelFactory(IDevicesCollectionProvider devicesCollectionProvider,
												IAvailableDevicePackageCollection availableDevicePackageCollection,
												ILocalizationService localizationService,
												ICombinedParameterViewModelFactory parameterViewModelFactory) {
			this.devicesCollectionProvider = devicesCollectionProvider;
			this.availableDevicePackageCollection = availableDevicePackageCollection;
			this.localizationService = localizationService;
			this.parameterViewModelFactory = parameterViewModelFactory;
		}

		public ICollection<IParameterViewModel> Create(IPhysicalDeviceModel physicalDeviceModel) {
			// The indexer's result is the only existence check. A null package skips all further
			// lookups, goes to the else branch and ends in a logged null.
			IPackageDeviceModel packageModel = this.availableDevicePackageCollection[physicalDeviceModel.PackageId];
			if (packageModel != null) {
				// The localized model is fetched by the same package id and may be null.
				// CollectParameter then falls back to the unlocalized package sub device.
				IPackageDeviceModel localizedModel = this.localizationService.GetPackageDeviceModelWithDevicePackageDefaults(physicalDeviceModel.PackageId);
				ISubDeviceModel[] subDevices = this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel)?.ToArray();
				if (subDevices != null) {
					IParameterViewModel[] parameters = subDevices.SelectMany(subDevice => this.CollectParameter(subDevice, packageModel, localizedModel)).ToArray();
					// Callers get null rather than an empty collection. For example, two sub
					// devices that both fail to match give two empty arrays, and zero items in
					// total returns null.
					return parameters.Any() ? parameters : null;
				}
				Log.Error("Unable to find sub devices in firmware '" + physicalDeviceModel.PackageId + "'.");
			}
			else {
				Log.Error("Unable to find firmware '" + physicalDeviceModel.PackageId + "'.");
			}
			return null;
		}

		private ICollection<IParameterViewModel> CollectParameter(ISubDeviceModel subDevice, IPackageDeviceModel packageModel, IPackageDeviceModel localizedModel = null) {
            // The first package sub device with an equal SystemType wins, so any later duplicates
            // of that type are ignored.
            IPackageSubDeviceModel packageSubDevice = packageModel.SubDevices.FirstOrDefault(packModel => packModel.SystemType.Equals(subDevice.SystemType));
			if (packageSubDevice != null) {
                IPackageSubDeviceModel localizedSubDevice = localizedModel?.SubDevices.FirstOrDefault(localModel => localModel.SystemType.Equals(subDevice.SystemType));
				// The Lazy defers the choice until the factory reads it, preferring the localized
				// sub device and otherwise using the package one that is known to be non-null
				// here.
				return this.parameterViewModelFactory.Create(subDevice, new(() => localizedSubDevice ?? packageSubDevice));
			}
			Log.Error($"Unable to find sub device for type '{subDevice.SystemType}' in firmware '{packageModel.PackageId}'.");
			// An empty array rather than null keeps the SelectMany in Create working, so one
			// unmatched sub device does not drop the others' parameters.
			return new IParameterViewModel[0];
		}
	}
}
