using System.Collections.Generic;
using System.Data;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.Document;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    ///     The undo-stack for a Selsatia.Xml.Data.2 database.
    /// </summary>
    public interface IUndoStack
    {
        /// <summary>
        ///     An enumeration of undo-size.
        /// </summary>
        IEnumerable<UndoLogEntry> UndoItems { get; }

        /// <summary>
        ///     An enumeration of redo-size.
        /// </summary>
        IEnumerable<UndoLogEntry> RedoItems { get; }

        /// <summary>
        ///     A context instance for an undo-stack. A new context instance must be created for every undo operation included
        ///     with database actions.
        /// </summary>
        IUndoLogContext CurrentUndoLogContext { get; }

        /// <summary>
        ///     The underlying repository for storing undo database actions.
        /// </summary>
        IUndoRepository Repository { get; }

        /// <summary>
        ///     Undoes all actions for one undo-operation.
        ///     The last command that was ran is undone first.
        /// </summary>
        /// <param name="endId">The key of the undo entry.</param>
        void Undo(EntityKey endId);

        /// <summary>
        ///     Redoes all actions for one undo-operation.
        ///     The first command for one undo-operation is redone first.
        /// </summary>
        /// <param name="endId">The key of the undo entry.</param>
        void Redo(EntityKey endId);

        /// <summary>
        ///     Creates an undo/redo lockable context. Implementing classes should never return null.
        /// </summary>
        IUndoLogContext CreateContext();

        /// <summary>
        /// Records one step of the current undo operation for an entity. It is pushed with its
        /// action and category.
        /// </summary>
        void PushOnStack(IUndoLogContext context, EntityKey id, Action action, EntityCategory category);

        /// <summary>
        /// Clears the undo stack.
        /// </summary>
        void ClearUndoStack();
    }
}
