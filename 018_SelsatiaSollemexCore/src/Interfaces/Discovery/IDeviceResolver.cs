/*
 * Resolves connection info from a device id, a device model or a discovered device, looks up
 * discovered devices by id, and compares a discovered device with a model string.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Discovery
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDeviceResolver
    {
        IDeviceConnectionInfo GetDeviceConnectionInfo(string deviceId);

        IDeviceConnectionInfo GetDeviceConnectionInfo(IDeviceModel model);

        bool Compare(IDiscoveredDeviceModel discoveredDevice, string model);

        IDeviceConnectionInfo GetDeviceConnectionInfo(IDiscoveredDeviceModel discoveredDeviceModel);

        IDiscoveredDeviceModel GetDiscoveredDeviceById(string deviceId);
    }
}
