/*
 * Resolves the set of device commands for a given discovered device model, asynchronously through
 * a task.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    public interface IDeviceCommandFactory
    {
        Task<IDeviceCommands> GetDeviceCommands(IDiscoveredDeviceModel discoveredDeviceModel);
    }
}
