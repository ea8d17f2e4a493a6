/*
 * Answers, for one physical device model, whether an auto-backup flag is needed.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public interface IAutoBackupParameterService
    {
        bool IsAutoBackupFlagNeeded(IPhysicalDeviceModel model);
    }
}
