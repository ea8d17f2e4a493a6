namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    using System.Windows.Controls;

    /// <summary>
    /// Provides an object which fits to functions of a collection which can be grouped
    /// </summary>
    /// <remarks>
    /// Provides the user control which is the content of this overview scope item control and additionally a view model
    /// with the data and command depending for the control content
    /// The control content includes the name, a description, an icon and a switch button (active / inactive)
    /// </remarks>
    public interface IScopeItemSettingsControlViewModel
    {
        /// <summary>
        /// Gets the view model of the collection entry
        /// </summary>
        IProjectScopeItemViewModel ScopeItemViewModel { get; }

        /// <summary>
        /// Position of this entry in the grouped collection.
        /// </summary>
        int SortIndex { get; }

        /// <summary>
        /// Control holding the name, description, icon and active switch of the entry.
        /// </summary>
        UserControl SystemSettingUserControl { get; }

        /// <summary>
        /// Control holding the further settings of the system, shown in addition to the main
        /// control.
        /// </summary>
        UserControl FurtherSystemSettingView { get; }
    }
}
