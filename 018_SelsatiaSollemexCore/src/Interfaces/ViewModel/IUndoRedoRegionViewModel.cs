using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     ViewModel interface to serve a UndoRedoViewModel instance.
    /// </summary>
    public interface IUndoRedoRegionViewModel
    {
        #region Public Properties

        /// <summary>
        ///     Returns the relay command to show the undo history.
        /// </summary>
        RelayCommand ShowUndoHistoryCommand { get; }

        /// <summary>
        ///     Is called when the undo history has to be opened.
        /// </summary>
        bool IsOpenUndoHistory { get; set; }

        #endregion
    }
}
