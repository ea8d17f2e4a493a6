/*
 * Contract that saves an IP configuration for a given device model.
 */
namespace Selsatia.Sollemex.Core.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface ISaveIpOperation
    {
        void SaveIpConfiguration(IDeviceModel deviceModel, IIpConfiguration ipconfiguration);
    }
}
