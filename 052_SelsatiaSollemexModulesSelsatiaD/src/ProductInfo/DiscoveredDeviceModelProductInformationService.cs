/*
 * Fills a device's ProductInformation from package data, resolving both services lazily on the
 * first call. The definition package supplies the order number when it has one. The localized
 * model supplies the name and the fallback order number. Without a localized model, only
 * discovered devices get a generic entry from their model name. Other devices are left unchanged.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ProductInfo
{
    public class DiscoveredDeviceModelProductInformationService : IProductInformationService
    {
        private readonly Lazy<ILocalizationService> localizationService;
        private readonly Lazy<IPackageDefinitionResolver> packageDefinitionResolver;

        public DiscoveredDeviceModelProductInformationService(Lazy<ILocalizationService> localizationService, Lazy<IPackageDefinitionResolver> packageDefinitionResolver)
        {
            this.localizationService = localizationService;
            this.packageDefinitionResolver = packageDefinitionResolver;
        }

        public void FetchProductInformation(IDeviceInfo instance)
        {
            // The definition package may be missing; it is only used for the order number.
            var package = packageDefinitionResolver.Value.GetDevice(instance.PackageId);
            var packageDefinition = localizationService.Value.GetPackageDeviceModelWithDevicePackageDefaultsAndLatestTypedLocalizedPackage(instance.Type, instance.PackageId);

            if (packageDefinition != null)
            {
                // The definition package's order number is used when it is non-null; otherwise the
                // localized model's order number is used.
                instance.ProductInformation = new global::Selsatia.Sollemex.Core.Contracts.Device.ProductInfo(CultureInfoHelper.UiCultureName, packageDefinition.Name, package?.OrderNumber ?? packageDefinition.OrderNumber);
            }
            else if (instance is IDiscoveredDeviceModel discoveredDeviceModel)
            {
                //whitelabled devices and devices not in our portfolio
                instance.ProductInformation = new global::Selsatia.Sollemex.Core.Contracts.Device.ProductInfo(
                    // there are no localizations for this devices so we use en-GB
                    "en-GB",
                    discoveredDeviceModel.ModelName, "0000 00");
            }
        }
    }
}
