/*
 * Extends ILicenseInformationProvider with license queries for a set of node metadata on one
 * physical device, checked against the given license models. There are two query variants; the
 * name of the second says it ignores counts.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;

namespace Sollemex.LogicModule.Editor.Contracts.Public
{
    public interface ILogicNodeLicenseInformationProvider : ILicenseInformationProvider
    {
        ILicenseInformationResult GetLicenseInformation(IPhysicalDeviceModel deviceModel, INodeMetadataModel[] nodeMetadataModels, ILicenseModel[] licenseModels);

        ILicenseInformationResult GetLicenseInformationIgnoringCount(IPhysicalDeviceModel deviceModel, INodeMetadataModel[] nodeMetadataModels, ILicenseModel[] licenseModel);
    }
}
