using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    ///     Shell service that provides general information of shell functionality.
    /// </summary>
    public interface IShellService : INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        ///     Provides if undo redo + redo command is enabled or not.
        /// </summary>
        bool IsUndoRedoEnabled { get; set; }

        #endregion
    }
}
