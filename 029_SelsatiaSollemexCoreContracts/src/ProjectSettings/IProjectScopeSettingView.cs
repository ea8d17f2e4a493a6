namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    /// <summary>
    /// Provides the user control and the view model
    /// </summary>
    public interface IProjectScopeSettingView
    {
        /// <summary>
        /// Gets the view model of the system
        /// </summary>
        IProjectScopeItemViewModel ViewModel { get; }
    }
}
