/*
 * Holds one undo log entry: an entity with a fixed sequence number and an Undoable flag, plus a
 * change log entry id and content that are set after construction.
 */
using Selsatia.BaseSystem.Data;
using System;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class UndoLogEntry : EntityBase
    {
        internal UndoLogEntry(EntityKey id, DateTime created, DateTime lastModified, EntityKey parentId, long sequenceNumber, bool undoable, Uri url)
            : base(id, created, lastModified, url, parentId)
        {
            SequenceNumber = sequenceNumber;
            Undoable = undoable;
        }

        public bool Undoable { get; set; }
        public EntityKey ChangeLogEntryId { get; set; }
        public long SequenceNumber { get; private set; }

        public string ChangelogContent { get; set; }
    }
}
