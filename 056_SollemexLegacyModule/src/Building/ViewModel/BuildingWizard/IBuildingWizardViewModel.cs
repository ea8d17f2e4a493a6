namespace Sollemex.LegacyModule.Building.ViewModel.BuildingWizard
{
    using System.Collections.Generic;
    using System.Windows.Input;

    /// <summary>
    /// The i building wizard view model.
    /// </summary>
    public interface IBuildingWizardViewModel
    {
        #region Public Properties

        /// <summary>
        ///   Gets the templates.
        /// </summary>
        IEnumerable<IBuildingWizardTemplate> Templates { get; }

        /// <summary>
        ///   Gets the run wizard command.
        /// </summary>
        ICommand RunWizardCommand { get; }

        #endregion
    }
}
