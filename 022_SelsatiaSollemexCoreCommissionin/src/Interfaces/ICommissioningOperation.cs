/*
 * Asynchronously builds the list of weighted steps that commissions one device from a repository.
 * Two flags, deleteApplicationData and uploadProjectBackup, shape that list.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface ICommissioningOperation
    {
        Task<IList<IProgressWeightingCoefficient>> CreateSteps(IRepository repository, IPhysicalDeviceModel device, bool deleteApplicationData, bool uploadProjectBackup);
    }
}
