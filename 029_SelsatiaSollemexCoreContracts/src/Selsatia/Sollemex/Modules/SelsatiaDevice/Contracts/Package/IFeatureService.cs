using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package
{
    /// <summary>
    /// Tells whether a device or a device package offers a feature.
    /// </summary>
    public interface IFeatureService
    {
        Task<bool> IsFeatureAvailable(IPackageData device, FeatureEnum key);

        bool GetFeatureAvailability(IPackageDeviceModel package, FeatureEnum key);
    }
}
