/*
 * Asynchronously fetches the imported project for a device and a merge guid; the token lets
 * callers cancel.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects.Operations
{
    using System.Threading;
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IGetActiveProjectOperation
    {
        Task<IImportedProject> GetProject(string deviceId, string commissioningMergeGuid, CancellationToken cancellationToken);
    }
}
