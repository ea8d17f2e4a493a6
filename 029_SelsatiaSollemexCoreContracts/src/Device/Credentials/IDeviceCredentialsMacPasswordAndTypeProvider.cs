/*
 * Credentials provider that also tries to get an integer device type id for each device.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device.Credentials
{
    public interface IDeviceCredentialsMacPasswordAndTypeProvider : IDeviceCredentialsProvider
    {
        bool TryGetDeviceTypeId(IPhysicalDeviceModel device, out int deviceTypeId);
    }
}
