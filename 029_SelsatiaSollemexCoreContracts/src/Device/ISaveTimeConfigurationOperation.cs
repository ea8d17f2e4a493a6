/*
 * Saves the time configuration of a physical device model synchronously.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface ISaveTimeConfigurationOperation
    {
        void SaveTimeConfiguration(IPhysicalDeviceModel deviceModel);
    }
}
