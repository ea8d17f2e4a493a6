/*
 * Checks a physical device's user data and, when it can, merges it, reporting the outcome
 * asynchronously as a merge result type.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects.Merge
{
    using System.Threading.Tasks;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IProjectUserDataMergeController
    {
        Task<ProjectUserDataMergeResultType> CheckAndExecuteMerge(IPhysicalDeviceModel physicalDeviceModel);
    }
}
