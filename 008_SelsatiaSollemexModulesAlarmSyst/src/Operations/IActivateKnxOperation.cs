/*
 * Saves a use-KNX flag through a repository, with one overload taking the system settings model
 * and another taking a sub-device model.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Operations
{
    public interface IActivateKnxOperation
    {
        void SaveUseKnx(IRepository repository, ISystemSettingsModel systemSettingsModel, bool useKnx);
        void SaveUseKnx(IRepository repository, ISubDeviceModel projectPartModel, bool useKnx);
    }
}
