/*
 * Asynchronously reads a device's project configuration, with cancellation; fileName is optional
 * and defaults to null.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects.Operations
{
    using System.Threading;
    using System.Threading.Tasks;

    public interface IGetProjectConfigurationOperation
    {
        Task<IProjectConfigurationResult> GetConfiguration(string deviceId, CancellationToken cancellationToken, string fileName = null);
    }
}
