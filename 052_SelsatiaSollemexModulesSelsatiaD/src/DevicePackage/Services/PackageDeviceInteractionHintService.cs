/*
 * Resolves a device interaction hint of a given type for a package. The localized package device
 * model with device package defaults is asked first. Only when that model is missing or has no
 * such hint does the lookup fall back to the unlocalized entry in the available device package
 * collection.
 */
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Services
{
    public class PackageDeviceInteractionHintService : IPackageDeviceInteractionHintService
    {
        private readonly ILocalizationService localizationService;

        private readonly IAvailableDevicePackageCollection packageCollection;

        public PackageDeviceInteractionHintService(ILocalizationService localizationService, IAvailableDevicePackageCollection packageCollection)
        {
            this.localizationService = localizationService;
            this.packageCollection = packageCollection;
        }

        /// <inheritdoc />
        public IPackageDeviceInteractionHint GetHint(string packageId, DeviceHintEnum hintType)
        {
            return localizationService.GetPackageDeviceModelWithDevicePackageDefaults(packageId)?.TryGetHint(hintType)
                   ?? TryGetUnlocalizedDefaultHint(packageId, hintType);
        }

        private IPackageDeviceInteractionHint TryGetUnlocalizedDefaultHint(string packageId, DeviceHintEnum hintType)
        {
            // Yields null instead of throwing when the collection itself is null or its entry for
            // the id is null.
            return packageCollection?[packageId]?.TryGetHint(hintType);
        }
    }
}
