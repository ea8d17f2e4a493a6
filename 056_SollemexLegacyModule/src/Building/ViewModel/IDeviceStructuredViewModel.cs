namespace Sollemex.LegacyModule.Building.ViewModel
{
    using System.Windows.Input;

    /// <summary>
    /// The i device structured view model.
    /// </summary>
    public interface IDeviceStructuredViewModel
    {
        #region Public Properties

        /// <summary>
        ///   Gets the create building structure command.
        /// </summary>
        ICommand CreateBuildingStructureCommand { get; }

        /// <summary>
        ///   Gets the create structure manuell.
        /// </summary>
        ICommand CreateStructureManuell { get; }

        /// <summary>
        ///   Gets the cancel command.
        /// </summary>
        ICommand CancelCommand { get; }

        #endregion
    }
}
