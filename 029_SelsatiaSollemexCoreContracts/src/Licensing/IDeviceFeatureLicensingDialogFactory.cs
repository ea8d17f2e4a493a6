/*
 * Shows the feature licensing dialog for a device and a feature context.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDeviceFeatureLicensingDialogFactory
    {
        void ShowDialog(IPhysicalDeviceModel deviceModel, DeviceFeatureLicenseContextType featureContext);
    }
}
