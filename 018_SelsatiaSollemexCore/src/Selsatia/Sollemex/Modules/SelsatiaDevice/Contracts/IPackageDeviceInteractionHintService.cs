using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts
{
    /// <summary>
    /// The interaction hint a device package gives for a situation (implemented by the
    /// SelsatiaDevice module's PackageDeviceInteractionHintService).
    /// </summary>
    public interface IPackageDeviceInteractionHintService
    {
        IPackageDeviceInteractionHint GetHint(string packageId, DeviceHintEnum hintType);
    }
}
