/*
 * Extends ILicenseInformationProvider with a lookup that evaluates license models for one physical
 * device.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IGeneralLicenseInformationProvider : ILicenseInformationProvider
    {        
        ILicenseInformationResult GetLicenseInformation(IPhysicalDeviceModel deviceModel, ILicenseModel[] licenseModels);        
    }
}
