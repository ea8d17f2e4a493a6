/*
 * Base for providers that choose behaviour from the components-state version declared in a device
 * package. It returns null when no collection was injected, when the collection gives no model for
 * the id, or when the model has no version, so callers must handle null.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Core.Contracts.Package;

    internal class GdsConfigureChannelProviderBase
    {
        private readonly IDevicePackageCollectionQueryContained<IPackageDeviceModel> devicePackageInformationCollection;

        public GdsConfigureChannelProviderBase(
            IDevicePackageCollectionQueryContained<IPackageDeviceModel> devicePackageInformationCollection)
        {
            this.devicePackageInformationCollection = devicePackageInformationCollection;
        }

        protected System.Version GetGdsDeviceChannelComponentsStateVersion(string devicePackageId)
        {
            var devicePackageInformationModel = this.devicePackageInformationCollection?[devicePackageId];
            if (devicePackageInformationModel is null)
            {
                return null;
            }

            return devicePackageInformationModel.GdsDeviceChannelComponentsStateVersion;
        }
    }
}
