/*
 * Checks whether a device and the devices it is validated against support the intercom feature. It
 * returns an invalid restriction result that names the devices lacking it. Both public Validate
 * overloads funnel into one private Validate that takes a delegate: the location-only overload
 * gathers every physical device from the provider, and the params overload uses the devices passed
 * in. The private Validate asks ReceiveDeviceNamesWithoutIntercom for the names of unsupported
 * devices and joins the distinct names into the resource message.
 */
using System.Collections.Generic;
using System.Linq;
using API = Selsatia.Sollemex.Core.Contracts;
using DeviceAPI = Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using RestrictionAPI = Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Validation
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    public class DeviceIntercomRestriction : RestrictionAPI.IDeviceRestriction, RestrictionAPI.IProjectTemplateDeviceRestriction
    {
        private readonly API.Device.IDevicesCollectionProvider devicesCollectionProvider;
        private readonly RestrictionAPI.IRestrictionResultFactory restrictionResult;
        private readonly API.DevicePackage.IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly DeviceAPI.IFeatureService featureService;

        public DeviceIntercomRestriction(API.Device.IDevicesCollectionProvider devicesCollectionProvider, RestrictionAPI.IRestrictionResultFactory restrictionResult,
            DeviceAPI.IFeatureService featureService, API.DevicePackage.IAvailableDevicePackageCollection availableDevicePackageCollection)
        {
            this.restrictionResult = restrictionResult;
            this.featureService = featureService;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
            this.devicesCollectionProvider = devicesCollectionProvider;
        }

        public RestrictionAPI.IRestrictionResult Validate(API.Package.IPackageDeviceModel device, API.Buildings.ILocationModel location)
        {
            // The location argument is not used, and the device list is fetched only when the
            // private Validate invokes the delegate.
            return Validate(device, () => devicesCollectionProvider.GetAllPhysicalDevices().Cast<API.Package.IPackageData>().ToArray());
        }

        public RestrictionAPI.IRestrictionResult Validate(API.Package.IPackageDeviceModel device, API.Buildings.ILocationModel location, params API.Package.IPackageData[] locatedDevices) => Validate(device, () => locatedDevices);

        private RestrictionAPI.IRestrictionResult Validate(API.Package.IPackageDeviceModel device, System.Func<API.Package.IPackageData[]> collectDevices)
        {
            var listedDevices = ReceiveDeviceNamesWithoutIntercom(device, collectDevices());
            if (listedDevices.Any())
            {
                // Distinct drops repeated names; for example, unsupported devices named "A 2.1",
                // "A 2.1" and "B 3.0" are listed as "A 2.1, B 3.0".
                return restrictionResult.CreateInvalidRestrictionResult(string.Format(Resources.DevicesNotSupportingIntercom, string.Join(", ", listedDevices.Distinct())));
            }
            return restrictionResult.CreateValidRestrictionResult();
        }

        private IList<string> ReceiveDeviceNamesWithoutIntercom(API.Package.IPackageDeviceModel device, params API.Package.IPackageData[] usedDevices)
        {
            var result = new List<string>();
            // With no other devices nothing is checked, not even the validated device itself, so
            // an empty list always yields a valid result.
            if (usedDevices.Any())
            {
                // Result blocks the calling thread until the feature query completes.
                if (!featureService.IsFeatureAvailable(device, API.Package.FeatureEnum.DeviceIntercomIsSupported).Result)
                {
                    result.Add(device.Name + " " + device.FirmwareVersion);
                }
                foreach (var usedDevice in usedDevices)
                {
                    if (!featureService.IsFeatureAvailable(usedDevice, API.Package.FeatureEnum.DeviceIntercomIsSupported).Result)
                    {
                        // When the package collection is null, the lookup yields null and the code
                        // falls through to the type-based name.
                        var package = availableDevicePackageCollection?[usedDevice.PackageId];
                        if (package != null)
                        {
                            result.Add(package.Name + " " + package.FirmwareVersion);
                        }
                        else if (!result.Any())
                        {
                            // A device whose package is not found is named by type and firmware
                            // only while nothing has been listed yet, so it shows up only as the
                            // first entry.
                            result.Add(usedDevice.Type + " " + usedDevice.FirmwareVersion);
                        }
                    }
                }
            }
            return result;
        }
    }
}
