namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

    /// <summary>
    /// The scenes application item of the project scope settings.
    /// </summary>
    public interface IScenesApplicationSettingsViewModel : IProjectScopeApplicationSettingViewModel
    {
        IScenesApplicationSettingsModel ApplicationSettingModel { get; }
    }
}
