namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using System.ComponentModel;
    using System.Windows.Input;
    using Core.Contracts;
    using Core.Contracts.ProjectSettings;
    using Models;

    /// <summary>
    /// View model for the alarm system settings page. Each toggle has a matching command.
    /// </summary>
    public interface IAlarmSystemSettingsViewModel: IProjectScopeSystemSettingViewModel, IViewModel, INotifyPropertyChanged
    {
        #region Properties

        IAlarmApplicationSettingsModel ProjectSettingModel { get; }

        IAlarmSystemSettingsModel SystemSettingsModel { get; }

        bool VdsConformity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether alarm system should include a security guard in the SubDevice.
        /// </summary>
        bool SecurityGuard { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether alarm system should use KNX.
        /// </summary>
        bool UseKnx { get; set; }

        ICommand AllowVdsCommand { get; }

        ICommand UseSecurityGuardCommand { get; }

        ICommand UseKnxCommand { get; }

        #endregion
    }
}
