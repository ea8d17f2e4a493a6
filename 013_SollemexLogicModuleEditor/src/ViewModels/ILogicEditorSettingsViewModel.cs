namespace Sollemex.LogicModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;

    /// <summary>
    /// The logic application item of the project scope settings.
    /// </summary>
    public interface ILogicEditorSettingsViewModel : IProjectScopeApplicationSettingViewModel
    {
        void RefreshViewModelData();
    }
}
