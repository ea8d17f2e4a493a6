namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    /// <summary>
    ///     Button to undo and redo the last completed action
    /// </summary>
    public interface IUndoRedoButtonViewModel
    {
        /// <summary>
        ///     Undo last command
        /// </summary>
        void Undo();

        /// <summary>
        ///     Redo last undone command
        /// </summary>
        void Redo();
    }
}
