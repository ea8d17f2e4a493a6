/*
 * A single void method that takes the configuration-service repository it acts on.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;

namespace Selsatia.Sollemex.Core.Interfaces.Project
{
    public interface IDeviceUpdateManager
    {
        void UpdateDeviceToCurrentCompatibleVersion(IRepository repository);
    }
}
