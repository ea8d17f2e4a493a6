namespace Sollemex.LegacyModule.Building.ViewModel.BuildingWizard
{
    /// <summary>
    /// The i building wizard template.
    /// </summary>
    public interface IBuildingWizardTemplate
    {
        /// <summary>
        ///   Gets the title.
        /// </summary>
        string Title { get; }

        /// <summary>
        ///   Gets the description.
        /// </summary>
        string Description { get; }

        /// <summary>
        ///   Gets or sets a value indicating whether is checked.
        /// </summary>
        bool IsChecked { get; set; }

        /// <summary>
        /// The execute.
        /// </summary>
        void Execute();
    }
}
