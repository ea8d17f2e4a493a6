/*
 * Synchronizes either a physical device model or a sub-device model against a given repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface ISubDeviceSynchronizationOperation 
    {
        void Execute(IPhysicalDeviceModel physicalDeviceModel, IRepository repository);
        void Execute(ISubDeviceModel subDeviceModel, IRepository repository);
    }
}
