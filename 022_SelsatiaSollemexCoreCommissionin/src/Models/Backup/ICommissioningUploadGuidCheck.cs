/*
 * Declares an asynchronous check of whether a physical device, compared against a repository,
 * counts as a backup, plus a call that sets the backup.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Models.Backup
{
    internal interface ICommissioningUploadGuidCheck
    {
        Task<bool> IsBackup(IPhysicalDeviceModel physicalDeviceModel, IRepository repository);
        void SetBackup();
    }
}
