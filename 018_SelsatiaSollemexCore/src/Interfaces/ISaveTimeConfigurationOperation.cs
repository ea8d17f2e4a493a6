/*
 * Contract that saves a time configuration for a given device model.
 */
namespace Selsatia.Sollemex.Core.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    
    public interface ISaveTimeConfigurationOperation
    {
        void SaveTimeConfiguration(IDeviceModel deviceModel, ITimeConfiguration timeconfiguration);
    }
}
