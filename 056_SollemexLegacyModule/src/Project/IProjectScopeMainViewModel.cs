namespace Sollemex.LegacyModule.Project
{
    using System.Windows.Input;

    /// <summary>
    /// The i project scope main view model.
    /// </summary>
    public interface IProjectScopeMainViewModel
    {
        /// <summary>
        ///   Gets the finish command.
        /// </summary>
        ICommand FinishCommand { get; }
    }
}
