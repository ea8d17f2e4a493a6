/*
 * Declares a backup check step that compares a physical device against a repository and
 * asynchronously returns one of three outcomes: user cancelled, abort commissioning, or overwrite
 * the device.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Models.Backup
{
    public enum BackupIdentifierStepResultType
    {
        UserCancelled,
        AbortCommissioning,
        OverwriteDevice
    }

    internal interface IBackupIdentifierStep
    {
        Task<BackupIdentifierStepResultType> CheckCommissioningUploadGuids(IPhysicalDeviceModel physicalDeviceModel, IRepository repository);
    }
}
