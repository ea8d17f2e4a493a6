using Selsatia.Sollemex.Core.Contracts.ProjectSettings;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// View model of the remote access item in the project scope settings.
    /// </summary>
    public interface IRemoteAccessProjectSettingsViewModel : IProjectScopeSystemSettingViewModel
    {
        void RefreshViewModelData();
    }
}
