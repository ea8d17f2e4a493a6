using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Device
{
    /// <summary>
    /// Operation to create a device.
    /// </summary>
    public interface IDeviceCreateOperation
    {
        /// <summary>
        /// Executes the creation of a device.
        /// </summary>
        /// <param name="catalogItem">Information about the device type that should be created.</param>
        void Execute(IDeviceInfo catalogItem);
    }
}
