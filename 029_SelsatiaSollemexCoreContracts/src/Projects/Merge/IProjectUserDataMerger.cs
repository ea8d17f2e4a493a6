/*
 * Runs an asynchronous merge across a project repository, a user-data repository and a physical
 * device model.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Projects.Merge
{
    public interface IProjectUserDataMerger
    {
        Task Execute(IRepository repository, IUserDataRepository userDataRepository,
            IPhysicalDeviceModel physicalDeviceModel);
    }
}
