/*
 * Resolves image paths as strings, one method for components and one for physical devices.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IImageProvider
    {
        string GetComponentImagePath(IComponentModelBase component);

        string GetDeviceImagePath(IPhysicalDeviceModel device);
    }
}
