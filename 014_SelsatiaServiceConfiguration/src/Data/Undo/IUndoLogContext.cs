namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    ///     The context wrapper object for the <see cref="IUndoStack">IUndoStack</see>.
    ///     It reduces the parameter set for the <see cref="IUndoStack">IUndoStack</see> methods.
    /// </summary>
    public interface IUndoLogContext
    {
        /// <summary>
        ///     Creates command instances, which allows creation, update and deletion of an entity in the context.
        ///     The actions are undoable.
        /// </summary>
        /// <returns>
        ///     A command instance description all write operations on the context.
        /// </returns>
        IUndoStackPushCommand CreateInsertXmlCommand();

        /// <summary>
        ///     Creates command instances, which allows creation, update and deletion of an entity in the context.
        ///     The actions are undoable.
        /// </summary>
        /// <returns>
        ///     A command instance description all write operations on the context.
        /// </returns>
        IUndoStackPushCommand CreateDeleteXmlCommand();

        /// <summary>
        ///     Creates command instances, which allows creation, update and deletion of an entity in the context.
        ///     The actions are undoable.
        /// </summary>
        /// <returns>
        ///     A command instance description all write operations on the context.
        /// </returns>
        IUndoStackPushCommand CreateUpdateXmlCommand();
        /// <summary>
        /// Same pattern as the XML commands above, for associations and files. Association and file
        /// commands have no update variant, except the file update command.
        /// </summary>
        IUndoStackPushCommand CreateInsertAssociationCommand();
        IUndoStackPushCommand CreateDeleteAsscoiationCommand();
        IUndoStackPushCommand CreateInsertFileCommand();
        IUndoStackPushCommand CreateDeleteFileCommand();
        IUndoStackPushCommand CreateUpdateFileCommand();

        /// <summary>
        ///     The currently used undo log entry, out of which the change is created.
        /// </summary>
        UndoLogEntry Log { get; set; }
    }
}
