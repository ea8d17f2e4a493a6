/*
 * Validates packages and device info and decides whether each should be shown. For packages it can
 * also give the reason for an incompatibility as text.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IObvobexConfigurationValidator
    {
        bool Validate(IPackageInformation device);
        bool Validate(IDeviceInfo device);
        bool ShouldShow(IPackageInformation device);
        bool ShouldShow(IDeviceInfo device);
        bool ShouldShowValid(IPackageInformation package);
        string GetIncompatibilityReason(IPackageInformation package);
    }
}
