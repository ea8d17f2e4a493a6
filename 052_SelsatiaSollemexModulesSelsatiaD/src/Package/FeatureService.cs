/*
 * Decides whether a device supports a feature. A feature toggle can make every feature available.
 * Otherwise, fixed rules for some device types and firmware ranges answer directly, and all other
 * cases read the feature table of a device package. The package is taken from the device itself if
 * it is a package model, then from the open project's packages, then from the found-package
 * collection. That collection is awaited before it is read, and a discovered device missing from
 * it has its package fetched. A missing package or feature entry means unavailable.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.FeatureToggles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    internal class FeatureService : IFeatureService
    {
        // better hardcode this, to be compatible with old packages
        private static readonly IList<FeatureEnum> Gikxiprt01B = new[] { FeatureEnum.IpConfigurationBySystemAccessPointModeStatic, FeatureEnum.IpConfigurationBySystemAccessPointModeDynamic };
        /// <summary>
        /// Features used by the fixed firmware-range rules in IsFeatureAvailable; a device in a
        /// matching range supports only the features listed here.
        /// </summary>
        private static readonly IList<FeatureEnum> Gilomokx01A = new[] { FeatureEnum.PowerOnValue };
        private static readonly IList<FeatureEnum> Gilomokx01B = new[] { FeatureEnum.TerminalAndChannelDescriptions };
        private static readonly IList<FeatureEnum> Gig1Lxkxip = new[] { FeatureEnum.IndividualAddressConfigurationByEts };

        private readonly IFoundDevicePackageCollection foundDevicePackagesCollection;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        private readonly IFeatureToggle featureToggle;

        public FeatureService(IFeatureToggle featureToggle, IFoundDevicePackageCollection foundDevicePackagesCollection, ICurrentProjectProvider currentProjectProvider, IProjectDevicePackageCollection projectDevicePackageCollection)
        {
            this.featureToggle = featureToggle;
            this.foundDevicePackagesCollection = foundDevicePackagesCollection;
            this.currentProjectProvider = currentProjectProvider;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
        }

        public async Task<bool> IsFeatureAvailable(IPackageData device, FeatureEnum key)
        {
            // With this toggle on, every feature counts as available, and the type rules and
            // packages are never consulted.
            if (this.featureToggle["IgnoreDeviceFeaturesFromDevicePackage"])
            {
                return true;
            }

            switch (device.Type)
            {
                // Below 3.0 nothing is available; from 3.0 up to 4.0 only the two IP configuration
                // features are, so firmware 3.5 asking for PowerOnValue gets false; 4.0 and later
                // go to the package.
                case "GIKXIPRT01":
                    if (device.FirmwareVersion < new Version("3.0"))
                    {
                        return false;
                    }
                    else if (device.FirmwareVersion < new Version("4.0"))
                    {
                        return Gikxiprt01B.Contains(key);
                    }

                    break;
                case "GIKXIPIF01":
                    // This type never has any feature, whatever its firmware.
                    return false;
                case "GILOMOKX01":
                    // Below 1.2 only PowerOnValue; from 1.2 up to 2.0 only the descriptions
                    // feature; 2.0 and later use the package.
                    if (device.FirmwareVersion < new Version("1.2"))
                    {
                        return Gilomokx01A.Contains(key);
                    }
                    else if (device.FirmwareVersion < new Version("2.0"))
                    {
                        return Gilomokx01B.Contains(key);
                    }

                    break;
                case "GIG1LXKXIP":
                    // Below 2.0 only ETS address configuration is reported; later firmware uses
                    // the package.
                    if (device.FirmwareVersion < new Version("2.0"))
                    {
                        return Gig1Lxkxip.Contains(key);
                    }

                    break;
                default:
                    break;
            }

            // Reached for other types and for firmware above the hardcoded ranges.
            return await this.GetAvailableFromDevicePackage(device, key).ConfigureAwait(false);
        }

        public bool GetFeatureAvailability(IPackageDeviceModel package, FeatureEnum key)
        {
            // A null package, null feature table or missing key all give false instead of
            // throwing.
            if (package?.Features?.ContainsKey(key) == true)
            {
                return package.Features[key].Available;
            }

            return false;
        }

        private async Task<bool> GetAvailableFromDevicePackage(IPackageData device, FeatureEnum key)
        {
            if (device is IPackageDeviceModel package)
            {
                // A device that is itself a package answers from its own features.
                return this.GetFeatureAvailability(package, key);
            }

            // The project's copy takes precedence only while a project is open; a package missing
            // from the project falls through to the found collection.
            if (this.currentProjectProvider.IsProjectOpen())
            {
                var projectPackage = this.projectDevicePackageCollection[device.PackageId];
                if (projectPackage != null)
                {
                    return this.GetFeatureAvailability(projectPackage, key);
                }
            }

            // the collection is not initialized yet
            await this.foundDevicePackagesCollection;

            // Looked up by the device's PackageId only after the collection has been awaited.
            var foundPackage = this.foundDevicePackagesCollection?[device.PackageId];
            if (foundPackage == null)
            {
                // device is in use, but not in catalog
                if (device is IDiscoveredDeviceModel deviceModel)
                {
                    // Only discovered devices can be fetched here; other device kinds keep a null
                    // package and report false.
                    foundPackage = await this.foundDevicePackagesCollection.GetDevicePackage(deviceModel).ConfigureAwait(false);
                }
            }

            return this.GetFeatureAvailability(foundPackage, key);
        }
    }
}
