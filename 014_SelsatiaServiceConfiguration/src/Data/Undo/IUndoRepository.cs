using System;
using System.Collections.Generic;
using System.Data;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    ///     Repository, which allows backuping data, for undo and redo operation use.
    /// </summary>
    public interface IUndoRepository : IEntityRepository<UndoLogEntry, string>
    {
        /// <summary>
        ///     The complete undo database log.
        /// </summary>
        IEnumerable<UndoLogEntry> Logs { get; }


        /// <summary>
        ///     Will delete the complete undo action from the database.
        /// </summary>
        /// <param name="undoLogId">The id of the undo entry.</param>
        bool Delete(EntityKey undoLogId);

        /// <summary>
        ///     Updates an element of the undo log.
        /// </summary>
        /// <param name="entry">The log entry to update.</param>
        UndoLogEntry Update(UndoLogEntry entry);

        /// <summary>
        ///     Upates the undo database with a specific undo step.
        /// </summary>
        /// <param name="entry">An undo storage action.</param>
        /// <param name="action">An undo operation.</param>
        /// <param name="category">An undo category.</param>
        /// <param name="entityId">The primary key of the entity affected.</param>
        void ProcessUndoStep(UndoLogEntry entry, Action action, EntityCategory category, EntityKey entityId);

        /// <summary>
        ///     Undo operation of one <see cref="UndoLogEntry" />.
        ///     The last step will be given first. The list of undone actions is returned.
        /// </summary>
        /// <param name="undoLogId">The id of the undo entry.</param>
        /// <returns>An enumeration of undone actions.</returns>
        IEnumerable<IChangeInfo> Undo(EntityKey undoLogId);

        /// <summary>
        ///     Redo operation of one <see cref="UndoLogEntry" />.
        ///     The first step will be given first. The list of redone actions is returned.
        /// </summary>
        /// <param name="undoLogId">The id of the undo entry.</param>
        /// <returns>An enumeration of redone actions.</returns>
        IEnumerable<IChangeInfo> Redo(EntityKey undoLogId);

        /// <summary>
        /// Gets all undo entries, which are tagged with a changelog changelogid.
        /// </summary>
        IEnumerable<UndoLogEntry> FindUndoLogEntriesWithChangeLog();

        /// <summary>
        /// Finds the associations recorded under one undo log entry.
        /// </summary>
        IEnumerable<IAssociation> GetAssociationsByUndoLogId(string id);

        /// <summary>
        /// Moves records from one undo log id to another.
        /// </summary>
        void UpdateUndoLogId(string id, string undologId);

        /// <summary>
        /// Overload that works by uid and category. It takes a keyword that marks records as hidden
        /// deletions.
        /// </summary>
        void UpdateUndoLogId(string uid, EntityCategory category, string hiddenDeleteKeyWord);

        /// <summary>
        /// Inserts an undo entry.
        /// </summary>
        /// <param name="id">Primary key for the undo entry.</param>
        /// <param name="url">Url of the one updated entity.</param>
        /// <param name="parentId">The parent id of the update entity.</param>
        UndoLogEntry Insert(EntityKey id, Uri url, EntityKey parentId);
    }
}
