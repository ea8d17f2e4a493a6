using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     ViewModel interface to serve a UndoRedoButtonViewModel instance
    /// </summary>
    public interface IUndoRedoButtonViewModel
    {
        #region Public Properties

        /// <summary>
        /// Return undo command (wrapper)
        /// </summary>
        RelayCommand UndoCommand { get; }

        /// <summary>
        /// Return redo command (wrapper).
        /// </summary>
        RelayCommand RedoCommand { get; }

        #endregion
    }
}
