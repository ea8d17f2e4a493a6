/*
 * Extends the project scope system setting view model with the door communication application
 * settings model and system settings model, both exposed read-only.
 */
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;

namespace Selsatia.Sollemex.Modules.DoorCommunication.ViewModels
{
    public interface IDoorCommunicationSettingsViewModel:IProjectScopeSystemSettingViewModel
    {
        IDoorCommunicationApplicationSettingsModel ApplicationSettingModel { get; }
        IDoorCommunicationSystemSettingsModel SystemSettingsModel { get; }
    }
}
