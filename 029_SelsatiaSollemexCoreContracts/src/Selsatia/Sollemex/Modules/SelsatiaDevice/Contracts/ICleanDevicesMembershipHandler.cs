using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts
{
    /// <summary>
    /// Cleans up the registrations of devices that leave the project; commissioning turns it off while it runs.
    /// </summary>
    public interface ICleanDevicesMembershipHandler
    {
        /// <summary>
        /// Stops the membership cleanup until <see cref="Reactivate"/> is called.
        /// </summary>
        void Deactivate();

        void Reactivate();

        void Unregister(IPhysicalDeviceModel physicalDeviceModel);
    }
}
