/*
 * Builds the display texts for a device package id from three sources: a localization resolver, a
 * definition resolver and the collection of downloadable packages. The variation comes from a
 * fallback chain over the downloadable collection, which tries the exact id first and then broader
 * matches on the same device type. Name and release notes come from the first resolver that knows
 * the id.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Services
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;

    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models;

    public class PackageDisplayInformationService : IPackageDisplayInformationService
    {
        private readonly IDownloadableDevicePackageCollection downloadableDevicePackageCollection;

        private readonly Modules.SelsatiaDevice.Interfaces.Package.IPackageLocalizationResolver packageLocalizationResolver;

        private readonly Modules.SelsatiaDevice.Interfaces.Package.IPackageDefinitionResolver packageDefinitionResolver;

        public PackageDisplayInformationService(
            IDownloadableDevicePackageCollection downloadableDevicePackageCollection,
            Modules.SelsatiaDevice.Interfaces.Package.IPackageLocalizationResolver packageLocalizationResolver,
            Modules.SelsatiaDevice.Interfaces.Package.IPackageDefinitionResolver packageDefinitionResolver)
        {
            this.downloadableDevicePackageCollection = downloadableDevicePackageCollection;
            this.packageLocalizationResolver = packageLocalizationResolver;
            this.packageDefinitionResolver = packageDefinitionResolver;
        }

        public IPackageDisplayInformation GetDisplayInformation(string packageId)
        {
            var variation = this.GetMostRecentVariation(packageId);
            
            // The localization resolver wins over the definition resolver. If both return null,
            // the name falls back to the downloadable entry and the release notes to an empty
            // string.
            var packageMetaData = this.packageLocalizationResolver.GetDevice(packageId) ?? this.packageDefinitionResolver.GetDevice(packageId);

            return new PackageDisplayInformation
                       {
                           Name = packageMetaData?.Name ?? this.downloadableDevicePackageCollection[packageId]?.Name,
                           Variation = variation,
                           Suffix = !string.IsNullOrWhiteSpace(variation) ? "(" + variation + ")" : string.Empty,
                           ReleaseNotes = packageMetaData?.ReleaseNotes ?? string.Empty
                       };
        }

        /// <summary>
        /// Returns the first non-empty variation from three lookups of widening scope, or null when
        /// all three find nothing.
        /// </summary>
        private string GetMostRecentVariation(string packageId)
        {
            if (this.TryGetVariationById(packageId, out var variation))
            {
                return variation;
            }

            if (this.TryGetVariationByTypeAndVersion(packageId, out variation))
            {
                return variation;
            }

            return this.TryGetVariationByTypeOnly(packageId, out variation) ? variation : null;
        }

        private bool TryGetVariationById(string packageId, out string variation)
        {
            // The collection indexer can yield null for an unknown id. An empty variation also
            // counts as a miss, so the broader lookups still run.
            variation = this.downloadableDevicePackageCollection[packageId]?.Variation;
            return !string.IsNullOrEmpty(variation);
        }

        private bool TryGetVariationByTypeAndVersion(string packageId, out string variation)
        {
            // Narrows the packages of the id's device type by the firmware version parsed from the
            // id. It keeps only packages that have a variation and takes the variation of the
            // latest version.
            variation = this.downloadableDevicePackageCollection.GetDevicesByTypeCode(DevicePackageIdBuilder.GetType(packageId))
                .GetDeviceByMajorAndMinorVersion(DevicePackageIdBuilder.GetFirmwareVersion(packageId))
                .GetDevicesByFilter(pack => !string.IsNullOrEmpty(pack.Variation))
                .GetLatestVersion()?.Variation;
            return !string.IsNullOrEmpty(variation);
        }

        private bool TryGetVariationByTypeOnly(string packageId, out string variation)
        {
            // Same as the previous lookup but without the firmware-version step, so a variation
            // from any version of the device type can be used.
            variation = this.downloadableDevicePackageCollection.GetDevicesByTypeCode(DevicePackageIdBuilder.GetType(packageId))
                .GetDevicesByFilter(pack => !string.IsNullOrEmpty(pack.Variation))
                .GetLatestVersion()?.Variation;

            return !string.IsNullOrEmpty(variation);
        }
    }
}
