/*
 * Persists undo log entries and their undo steps through UndoTableDataGateway, and replays them as
 * undo or redo against the entity and association tables. Recording starts with Insert, followed
 * by one ProcessUndoStep call per changed entity. A delete is recorded by stamping the entity row
 * with the entry ID, and an update by copying the current row into a backup table under a new step
 * ID. Undo and Redo share one pipeline: association stamps are flipped first, then entity steps
 * are batched by action and applied, and change infos are collected before and after. Listed
 * entries that have a change log ID are reused from a static cache until their LastModified
 * changes.
 */
#region Includes

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Repository;
using Selsatia.BaseSystem.Url;
using Selsatia.BaseSystem.Database.Trigger;
using Selsatia.Service.Configuration.Database.Trigger.Factory;

#endregion

namespace Selsatia.Service.Configuration.Data.Undo
{
    using Association = Selsatia.BaseSystem.Data.Association.Association;

    /// <summary>
    /// Implements IUndoRepository over one IDbConnection. Most writes check the affected row count
    /// and throw ObjectCacheException when nothing changed, so a failed write surfaces as an
    /// exception; Delete(EntityKey) instead reports it as a false return.
    /// </summary>
    public class UndoRepository : IUndoRepository
    {
        #region Cache

        /// <summary>
        /// Stores undo log entries having a change log entry ID here to avoid re-creating an undo log entry for a given row version
        /// The key is the change log entry ID.
        /// </summary>
        /// <remarks>The respective undo log entries are invalidated by updating their LastModified when an undo step is added that references them</remarks>
        private static readonly ConcurrentDictionary<string, UndoLogEntry> Cache = new ConcurrentDictionary<string, UndoLogEntry>();

        #endregion Cache

        #region Constructor and ctor-initialized data

        /// <summary>
        /// Built from the constructor's connection and used to create every command here, so all
        /// reads and writes of this repository go over that one connection.
        /// </summary>
        private readonly UndoTableDataGateway tableDataGateway;
        private readonly IAssociationRepository associationRepository;
        /// <summary>
        /// Created once per repository. Only UndoCreateEntities and RedoCreateEntities use it,
        /// running their batch stamp update inside a DbTriggerDropper scope for it.
        /// </summary>
        private readonly IDbTrigger undoLogIdTrigger;

        /// <summary>
        /// Used only by PerformUndoRedoForUpdate, to carry undoable attributes from the live
        /// content into the restored content of non-file entities.
        /// </summary>
        private UndoableFlagAnalizer undoableFlagAnalizer = new UndoableFlagAnalizer();

        /// <summary>
        /// The trigger factory is called once here, so each repository instance holds its own
        /// trigger object for the lifetime of the repository.
        /// </summary>
        public UndoRepository(IDbConnection connection, IAssociationRepository associationRepository, IDbTriggerFactory triggerFactory)
        {
            tableDataGateway = new UndoTableDataGateway(connection);
            undoLogIdTrigger = triggerFactory.CreateUndoLogIdRecursiveTrigger();
            this.associationRepository = associationRepository;
        }

        #endregion Constructor and ctor-initialized data

        #region Interface IUndoRepository

        /// <summary>
        /// Lists all available undo log entries from the repository.
        /// </summary>
        public IEnumerable<UndoLogEntry> Logs
        {
            get
            {
                // Enumeration is lazy and opens a new reader on each iteration. Entries with an
                // up-to-date change log ID come from the static cache, so two iterations may
                // return the same instances.
                return FindUndoLogEntries();
            }
        }

        /// <summary>
        /// Deletes a particular undo item.
        /// </summary>
        /// <param name="undologId">Undo item Id</param>
        /// <returns>true if an entry was deleted, false if no entry was deleted</returns>
        public bool Delete(EntityKey undologId)
        {
            var deleted = false;
            using (var command = tableDataGateway.CreateDeleteUndoLogEntryCommand(undologId.Value))
            {
                // Any count of one or more counts as deleted. Zero means no log row had this ID,
                // and then the history tables are left untouched.
                if (command.ExecuteNonQuery() >= 1)
                {
                    deleted = true;
                }
            }

            // The history deletes do not check their row counts, because an entry may have no
            // backed-up entities or associations. Calling Delete twice with the same ID returns
            // false the second time and runs nothing else.
            if (deleted)
            {
                // Delete all entries from MainEntityTableHistory with UndoLogEntryId = Value of undologId
                using (var command =
                    tableDataGateway.CreateDeleteMainEntitiesByUndoLogEntryCommand(undologId.Value))
                {
                    command.ExecuteNonQuery();
                }

                // Delete all entries from ConfigAssocHistory with UndoLogEntryId = Value of undologId
                using (var command = tableDataGateway.CreateDeleteAssocByUndoLogEntryCommand(undologId.Value))
                {
                    command.ExecuteNonQuery();
                }
            }
            return deleted;
        }

        /// <summary>
        /// Deletes all undo log entries.
        /// </summary>
        public void Delete()
        {
            // Each entry goes through Delete(EntityKey), so its history rows are cleared too. Logs
            // is read lazily, so these deletes run while the select reader is still being
            // iterated.
            Logs.Foreach(entry => Delete(entry.Id));
        }

        /// <summary>
        /// Inserts a new entry into the undo log.
        /// </summary>
        /// <remarks>The default is, that a new entry is undoable.</remarks>
        /// <param name="id">the id of the entry</param>
        /// <param name="url">The URI identifying the action that triggered creation of the entry</param>
        /// <param name="parentId">The ID of the selected parent object before the action was performed (may not be the real parent ID if the parent was removed)</param>
        public UndoLogEntry Insert(EntityKey id, Uri url, EntityKey parentId)
        {
            // One UTC timestamp fills both Created and LastModified, so a fresh entry has equal
            // values. Every new entry is stored as undoable.
            var currentTime = DateTime.UtcNow;
            using (var command = tableDataGateway.CreateInsertUndoLogEntryCommand(id.Value,
                                                                                  currentTime,
                                                                                  currentTime,
                                                                                  true,
                                                                                  parentId.Value,
                                                                                  url.ToString()))
            {
                // A zero row count means the insert did not land, and the method throws before
                // trying to read back a row ID.
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException("Entry could not be inserted in SQLite database!");
                }
            }
        //create new undo log entry
            using (var command = tableDataGateway.SelectUndoLogEntryRowId(id.Value))
            {
                
                // A second query on the entry ID reads back the row ID, which becomes the entry's
                // SequenceNumber. The cast requires the scalar to come back as a 64-bit integer.
                var rowId = (long)command.ExecuteScalar();
                return new UndoLogEntry(id, currentTime, currentTime, parentId, rowId, true, url);
            }
        }

        /// <summary>
        /// Updates an undo log entry.
        /// </summary>
        /// <param name="entry">The undo log entry to be updated</param>
        /// <returns>The updated undo log entry</returns>
        public UndoLogEntry Update(UndoLogEntry entry)
        {
            // Only Undoable, LastModified and ChangeLogEntryId are written. Created, ParentId,
            // SequenceNumber, Url and ChangelogContent are carried over from the passed entry into
            // the returned copy.
            var lastModified = DateTime.UtcNow;
            using (var command = tableDataGateway.CreateUpdateUndoLogEntryCommand(
                entry.Id.Value,
                entry.Undoable,
                lastModified,
                entry.ChangeLogEntryId))
            {
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException("Entry could not be updated in SQLite database!");
                }
            }
            // A new instance is returned and the argument is not changed. A cached entry passed in
            // therefore keeps its old LastModified, and the next FindUndoLogEntries pass sees it
            // as outdated and rebuilds it.
            var newEntry = new UndoLogEntry(entry.Id, entry.Created, lastModified, entry.ParentId, entry.SequenceNumber, entry.Undoable, entry.Url)
                               {
                                   ChangeLogEntryId = entry.ChangeLogEntryId,
                                   ChangelogContent = entry.ChangelogContent
                               };
            return newEntry;
        }

        /// <summary>
        /// Records one changed entity under an undo log entry. Call it after Insert has created
        /// that entry, because the step row references the entry's ID. Insert only records a step.
        /// Update records the step, then backs up the current entity row into the main undo table
        /// under the new step ID. Delete stamps the entity row with the entry ID before recording
        /// the step. Any other action matches no case and records nothing.
        /// </summary>
        public void ProcessUndoStep(UndoLogEntry entry, Action action, EntityCategory category, EntityKey entityId)
        {
            switch (action)
            {
                case Action.Insert:
                    InsertUndoStep(entry, action, category, entityId);
                    break;

                case Action.Update:
                    var undoStepId = InsertUndoStep(entry, action, category, entityId);
                    // The backup must come after InsertUndoStep because it is keyed by the step ID
                    // just generated. PerformUndoRedoForUpdate later swaps this copy with the live
                    // row.
                    using (var command = tableDataGateway.CreateEntityBackupInMainUndoTableCommand(undoStepId, entityId.Value))
                    {
                        if (command.ExecuteNonQuery() < 1)
                        {
                            throw new ObjectCacheException(
                                "Entity table could not be updated with undologid in SQLite database!");
                        }
                    }
                    break;

                case Action.Delete:
                    // The stamp is written through the category-aware command. If no entity row
                    // matches, the method throws before InsertUndoStep runs, so a failed delete
                    // leaves no step row behind.
                    using (var command = tableDataGateway.CreateUpdateEntityWithUndoLogIdCommand(entityId.Value, category, entry.Id.Value))
                    {
                        if (command.ExecuteNonQuery() < 1)
                        {
                            throw new ObjectCacheException(
                                "Entity table could not be updated with undologid in SQLite database!");
                        }
                    }
                    InsertUndoStep(entry, action, category, entityId);
                    break;
            }
        }

        /// <summary>
        /// Unlike Logs, this path skips the static cache and builds a fresh UndoLogEntry for every
        /// row.
        /// </summary>
        public IEnumerable<UndoLogEntry> FindUndoLogEntriesWithChangeLog()
        {
            using (var selectCommand = tableDataGateway.CreateSelectUndoLogWithJoinToChangeLogTableCommand())
            {
                using (var reader = selectCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // CreateEntry reads column 5 only when there is a change log ID.
                        yield return CreateEntry(reader.GetValue(4) as string, reader);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one association per row. Column 0 is the association ID and column 5 the second
        /// constructor argument. Columns 1, 2 and 7 form the first end, and columns 3, 4 and 8 the
        /// second end. Column 6 is parsed with XmlConvert, so it must read "true", "false", "1" or
        /// "0". Columns 7 and 8 go through ToString, so a database null becomes an empty string.
        /// </summary>
        public IEnumerable<IAssociation> GetAssociationsByUndoLogId(string id)
        {
            using (var selectCommand = tableDataGateway.CreateSelectCommandThatFindsAssociationsByUndoLogId(id))
            {
                using (var reader = selectCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Association(new EntityKeyString(reader.GetString(0)), reader.GetString(5),
                                 new AssociationEnd(new EntityKeyString(reader.GetString(1)), reader.GetString(2), reader.GetValue(7).ToString()),
                                 new AssociationEnd(new EntityKeyString(reader.GetString(3)), reader.GetString(4), reader.GetValue(8).ToString()),
                                 XmlConvert.ToBoolean(reader.GetString(6)));
                    }
                }
            }
        }

        /// <summary>
        /// Stamps a single main entity row with undologId by reusing the batch command with a
        /// one-element list. A null undologId clears the stamp, which is how
        /// PerformUndoRedoForUpdate uses it. Throws when no row matched.
        /// </summary>
        public void UpdateUndoLogId(string id, string undologId)
        {
            List<string> idList = new List<string> { id };

            using (var command = tableDataGateway.CreateUpdateMainEntitiesWithUndoLogIdCommand(idList, undologId))
            {
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException(
                        "Entity table could not be updated with undologid in SQLite database!");
                }
            }
        }

        /// <summary>
        /// Writes hiddenDeleteKeyWord as the stamp on the row of the given category. Like the other
        /// stamp updates, it throws when no row changed.
        /// </summary>
        public void UpdateUndoLogId(string uid, EntityCategory category, string hiddenDeleteKeyWord)
        {
            using (var command = tableDataGateway.CreateUpdateEntityWithUndoLogIdCommand(uid, category, hiddenDeleteKeyWord))
            {
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException("Entity table could not be updated with undologid in SQLite database!");
                }
            }
        }

        /// <summary>
        /// Check if entity with the specified ID exists in the entity repository
        /// </summary>
        /// <param name="id">Entity ID</param>
        /// <returns>True when entity exist, otherwise false</returns>
        public bool Exists(EntityKey id)
        {
            // Streams every undo log entry ID and stops at the first match, so the cost grows with
            // the size of the table.
            return GetEntityIds().Any(entryId => entryId.Equals(id));
        }

        /// <summary>
        /// Get entity by ID
        /// </summary>
        /// <param name="id">Entity ID</param>
        /// <returns>An entity object</returns>
        public UndoLogEntry GetById(EntityKey id)
        {
            // Goes through Logs, so the result may be a cached instance. Returns null when no
            // entry has the ID.
            return Logs.FirstOrDefault(log => log.Id.Equals(id));
        }

        public string GetContent(EntityKey id)
        {
            throw new NotImplementedException();
        }

        public int EntityCount()
        {
            // Counts by reading every ID through GetEntityIds rather than by running a count
            // query.
            return GetEntityIds().Count();
        }

        /// <summary>
        /// Get identifiers of entities available in the entity repository
        /// </summary>
        /// <returns>Entity identifiers available in the entity repository</returns>
        public IEnumerable<EntityKey> GetEntityIds()
        {
            // Each row yields column 0 as an EntityKeyString. The reader stays open until the
            // caller finishes or disposes the enumeration.
            using (var command = tableDataGateway.CreateSelectUndoLogEntityIdsCommand())
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new EntityKeyString(reader.GetString(0));
                    }
                }
            }
        }

        /// <summary>
        /// Create and initialize underlying storage for undo log persistence layer
        /// </summary>
        /// <param name="overwriteExisting">True when an existing initialized database should be overwritten, false when to
        /// use the existing database</param>
        public void Create (bool overwriteExisting)
        {
        }

        public UndoLogEntry Import(UndoLogEntry entity)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }

        #endregion Interface IUndoRepository

        #region IEnumerable Member

        public IEnumerator<UndoLogEntry> GetEnumerator()
        {
            // Delegates to Logs, so a foreach over the repository yields the same cache-aware
            // entries.
            return Logs.GetEnumerator();
        }

        #endregion

        #region Undo and Redo

        /// <summary>
        /// Undoes all steps of the given undo log entry.
        /// </summary>
        /// <param name="undoLogId">The ID of the undo log entry</param>
        /// <returns>The changes caused by the undo</returns>
        public IEnumerable<IChangeInfo> Undo(EntityKey undoLogId)
        {
            // Undo and Redo differ only in the delegates passed to UndoRedo. For entities, undoing
            // a delete clears the entity stamp and undoing an insert sets it, and redo reverses
            // both. Updates use the same row swap in both directions.
            return UndoRedo(undoLogId, PerformUndoActions, UndoAssociations);
        }

        /// <summary>
        /// Redoes all steps of the given undo log entry.
        /// </summary>
        /// <param name="undoLogId">The ID of the undo log entry</param>
        /// <returns>The changes caused by the redo</returns>
        public IEnumerable<IChangeInfo> Redo(EntityKey undoLogId)
        {
            // RedoAssociations sets stamps where UndoAssociations clears them, and clears them
            // where UndoAssociations sets them.
            return UndoRedo(undoLogId, PerformRedoActions, RedoAssociations);
        }

        #endregion

        #region IEnumerable Member

        /// <summary>
        /// Enumerator of the repository (this is just a delegate to Logs)
        /// </summary>
        /// <returns>An enumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region private methods

        #region data access

        /// <summary>
        /// Creates an instance of UndoLogEntry from the currents row of the database attributes in the passed reader.
        /// </summary>
        /// <param name="changeLogId">The Id of the change log entry to be used for creating an instance of UndoLogEntry.</param>
        /// <param name="reader">An instance of IDataReader from which to get the data.</param>
        /// <returns>The created instance of UndoLogEntry</returns>
        private static UndoLogEntry CreateEntry(string changeLogId, IDataReader reader)
        {
            // The reader must have this column layout: 0 ID, 1 sequence number, 2 undoable as text
            // parsed by bool.Parse, 3 parent ID, 4 change log ID, 5 changelog content, 6 created,
            // 7 last modified, 8 relative URL. Both timestamps go through ToUniversalTime.
            var entry = new UndoLogEntry(new EntityKeyString(reader.GetString(0)),
                                         reader.GetDateTime(6).ToUniversalTime(),
                                         reader.GetDateTime(7).ToUniversalTime(),
                                         new EntityKeyString(reader.GetString(3)),
                                         reader.GetInt32(1),
                                         bool.Parse(reader.GetString(2)),
                                         new Uri(reader.GetString(8), UriKind.Relative));
            // ChangeLogEntryId is set for any non-null ID. ChangelogContent stays unset when
            // column 5 holds a database null.
            if (changeLogId != null)
            {
                entry.ChangeLogEntryId = new EntityKeyString(changeLogId);
                if (!reader.IsDBNull(5))
                {
                    entry.ChangelogContent = reader.GetString(5);
                }
            }
            return entry;
        }

        private IEnumerable<IChangeInfo> UndoRedo(EntityKey undoLogId, Action<EntityKey, ICollection<UndoStep>, ICollection<IChangeInfo>> entityAction, Action<EntityKey> associationAction)
        {
            // ToList makes this query run now, before associationAction changes any stamps. It
            // captures the associations stamped with this log beforehand and reports each of them
            // as Insert.
            var changedData = GetRestoredAssociationsEvents(undoLogId).ToList();
            // The association pass runs before the entity pass, so entity change infos are built
            // while association stamps already show the new state.
            associationAction.Invoke(undoLogId);
            GroupAndPerformUndoRedoEntityActions(undoLogId, changedData, entityAction);
            // This runs after both passes and reports the associations that now carry the stamp as
            // Delete. For example, association A stamped before the undo and B stamped after it
            // yield an Insert for A, then the entity changes, then a Delete for B.
            EventAffectedAssociations(undoLogId, changedData);
            return changedData;
        }

        /// <summary>
        /// Splits the entity steps into runs of consecutive equal actions and hands each run to
        /// entityAction. Steps read as Delete, Delete, Insert, Update, Update give three calls: two
        /// deletes, one insert, two updates. A Delete that follows the updates starts a fourth run
        /// rather than joining the first. With no entity steps, the final call passes an empty
        /// list, which the Perform methods ignore.
        /// </summary>
        private void GroupAndPerformUndoRedoEntityActions(EntityKey undoLogId, ICollection<IChangeInfo> changedData, Action<EntityKey, IList<UndoStep>, ICollection<IChangeInfo>> entityAction)
        {
            // The same list is cleared and reused for every run, so entityAction must not keep a
            // reference to it after returning.
            IList<UndoStep> stepsToProcessAtOnce = new List<UndoStep>();
            foreach (var undoStep in ReadEntityUndoStepByUndoLogId(undoLogId))
            {
                if (stepsToProcessAtOnce.Any() && undoStep.Action != stepsToProcessAtOnce.First().Action)
                {
                    entityAction.Invoke(undoLogId, stepsToProcessAtOnce, changedData);
                    stepsToProcessAtOnce.Clear();
                }

                stepsToProcessAtOnce.Add(undoStep);
            }
            // Perform remaining actions 
            entityAction.Invoke(undoLogId, stepsToProcessAtOnce, changedData);
        }

        /// <summary>
        /// The handler is chosen from the first step's action, which
        /// GroupAndPerformUndoRedoEntityActions makes hold for the whole batch. Undoing a delete
        /// restores the entities and undoing an insert removes them. An empty batch does nothing.
        /// </summary>
        private void PerformUndoActions(EntityKey undoLogId, ICollection<UndoStep> undoStepsToGroup, ICollection<IChangeInfo> changedData)
        {
            if (undoStepsToGroup.Any())
            {
                switch (undoStepsToGroup.First().Action)
                {
                    case Action.Delete:
                        UndoDeleteEntities(undoStepsToGroup, changedData);
                        break;
                    case Action.Insert:
                        UndoCreateEntities(undoStepsToGroup, changedData, undoLogId);
                        break;
                    case Action.Update:
                        UndoRedoEntityUpdate(undoStepsToGroup, changedData);
                        break;
                    default:
                        throw new NotImplementedException(string.Format("Add handling of UndoStep type {0} to {1}.", undoStepsToGroup.First().Action, GetType()));
                }
            }
        }

        /// <summary>
        /// Mirrors PerformUndoActions. A redone delete stamps the entities again and a redone
        /// insert clears their stamps. Updates share UndoRedoEntityUpdate because the row swap is
        /// symmetric.
        /// </summary>
        private void PerformRedoActions(EntityKey undoLogId, ICollection<UndoStep> redoStepsToGroup, ICollection<IChangeInfo> changedData)
        {
            if (redoStepsToGroup.Any())
            {
                switch (redoStepsToGroup.First().Action)
                {
                    case Action.Delete:
                        RedoDeleteEntities(redoStepsToGroup, changedData, undoLogId);
                        break;
                    case Action.Insert:
                        RedoCreateEntities(redoStepsToGroup, changedData);
                        break;
                    case Action.Update:
                        UndoRedoEntityUpdate(redoStepsToGroup, changedData);
                        break;
                    default:
                        throw new NotImplementedException(string.Format("Add handling of UndoStep type {0} to {1}.", redoStepsToGroup.First().Action, GetType()));
                }
            }
        }

        /// <summary>
        /// Walks every non-entity step of the log. Undoing a delete clears the association's stamp,
        /// and undoing an insert sets it to this log. Update steps have no case and are skipped.
        /// Each write throws when its row is not found.
        /// </summary>
        private void UndoAssociations(EntityKey undoLogId)
        {
            foreach (var undoStep in ReadAssociationUndoStepByUndoLogId(undoLogId))
            {
                switch (undoStep.Action)
                {
                    case Action.Delete:
                        UpdateUndoLogId(undoStep, null);
                        break;
                    case Action.Insert:
                        UpdateUndoLogId(undoStep, undoLogId.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Makes the opposite assignments to UndoAssociations, so running Undo and then Redo
        /// returns each association's stamp to where it started.
        /// </summary>
        private void RedoAssociations(EntityKey undoLogId)
        {
            foreach (var undoStep in ReadAssociationUndoStepByUndoLogId(undoLogId))
            {
                switch (undoStep.Action)
                {
                    case Action.Delete:
                        UpdateUndoLogId(undoStep, undoLogId.Value);
                        break;
                    case Action.Insert:
                        UpdateUndoLogId(undoStep, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Each step yields one UpdateEntityChangeInfo. Its action can be Insert rather than Update
        /// when the entity had been hidden; see PerformUndoRedoForUpdate.
        /// </summary>
        private void UndoRedoEntityUpdate(IEnumerable<UndoStep> undoSteps, ICollection<IChangeInfo> changedData)
        {
            foreach (var undoStep in undoSteps)
            {
                changedData.Add(PerformUndoRedoForUpdate(undoStep));
            }
        }

        /// <summary>
        /// Reports each entity as Insert. All change infos are built first, then one batch update
        /// clears the stamps on every listed row.
        /// </summary>
        private void UndoDeleteEntities(IEnumerable<UndoStep> undoSteps, ICollection<IChangeInfo> changedData)
        {
            IList<string> idsOfEntitiesToUpdate = new List<string>();
            foreach (var undoStep in undoSteps)
            {
                idsOfEntitiesToUpdate.Add(undoStep.EntityId);
                changedData.Add(CreateChangeInfo(undoStep, Action.Insert));
            }

            RemoveUndoLogIdFromEntities(idsOfEntitiesToUpdate);
        }

        /// <summary>
        /// Reports each entity as Delete and stamps all rows with the log ID in one batch. The
        /// batch update alone sits inside the DbTriggerDropper scope; the change infos are built
        /// before it.
        /// </summary>
        private void UndoCreateEntities(IEnumerable<UndoStep> undoSteps, ICollection<IChangeInfo> changedData, EntityKey undoLogId)
        {
            IList<string> idsOfEntitiesToUpdate = new List<string>();
            foreach (var undoStep in undoSteps)
            {
                idsOfEntitiesToUpdate.Add(undoStep.EntityId);
                changedData.Add(CreateChangeInfo(undoStep, Action.Delete));
            }

            // because the delete steps trigger don't say if the undolog id should be deleted
            using (new DbTriggerDropper(undoLogIdTrigger))
            {
                AddUndoLogIdToEntities(idsOfEntitiesToUpdate, undoLogId.Value);
            }
        }

        /// <summary>
        /// Reports each entity as Insert and clears the stamps in one batch. Like
        /// UndoCreateEntities, and unlike the two delete handlers, it runs that batch inside the
        /// DbTriggerDropper scope.
        /// </summary>
        private void RedoCreateEntities(IEnumerable<UndoStep> undoSteps, ICollection<IChangeInfo> changedData)
        {
            IList<string> idsOfEntitiesToUpdate = new List<string>();
            foreach (var undoStep in undoSteps)
            {
                idsOfEntitiesToUpdate.Add(undoStep.EntityId);
                changedData.Add(CreateChangeInfo(undoStep, Action.Insert));
            }

            // because the create steps trigger don't say if the undolog id should be deleted
            using (new DbTriggerDropper(undoLogIdTrigger))
            {
                RemoveUndoLogIdFromEntities(idsOfEntitiesToUpdate);
            }
        }

        /// <summary>
        /// Reports each entity as Delete and stamps the rows again with the log ID. It uses no
        /// DbTriggerDropper scope.
        /// </summary>
        private void RedoDeleteEntities(IEnumerable<UndoStep> undoSteps, ICollection<IChangeInfo> changedData, EntityKey undoLogId)
        {
            IList<string> idsOfEntitiesToUpdate = new List<string>();
            foreach (var undoStep in undoSteps)
            {
                idsOfEntitiesToUpdate.Add(undoStep.EntityId);
                changedData.Add(CreateChangeInfo(undoStep, Action.Delete));
            }

            AddUndoLogIdToEntities(idsOfEntitiesToUpdate, undoLogId.Value);
        }

        /// <summary>
        /// The empty check matters because UpdateUndoLogId throws when its command changes no rows.
        /// </summary>
        private void AddUndoLogIdToEntities(IList<string> idsOfEntitiesToUpdate, string undoLogId)
        {
            if (idsOfEntitiesToUpdate.Any())
            {
                UpdateUndoLogId(idsOfEntitiesToUpdate, undoLogId);
            }
        }

        /// <summary>
        /// Same guard as AddUndoLogIdToEntities. Passing null as the ID clears the stamp on every
        /// listed row.
        /// </summary>
        private void RemoveUndoLogIdFromEntities(IList<string> idsOfEntitiesToUpdate)
        {
            if (idsOfEntitiesToUpdate.Any())
            {
                UpdateUndoLogId(idsOfEntitiesToUpdate, null);
            }
        }

        /// <summary>
        /// One command covers all listed IDs. The count check fails only when no row changed at
        /// all, so a list that matches some of its IDs still passes.
        /// </summary>
        private void UpdateUndoLogId(IEnumerable<string> idsOfEntitiesToUpdate, string undoLogId)
        {
            using (var command = tableDataGateway.CreateUpdateMainEntitiesWithUndoLogIdCommand(idsOfEntitiesToUpdate, undoLogId))
            {
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException(
                        "Entity table could not be updated with undologid in SQLite database!");
                }
            }
        }

        /// <summary>
        /// Per-step variant keyed by the step's entity ID and category. A null value clears the
        /// stamp.
        /// </summary>
        private void UpdateUndoLogId(UndoStep undoStep, string value)
        {
            using (var command = tableDataGateway.CreateUpdateEntityWithUndoLogIdCommand(undoStep.EntityId, undoStep.Type, value))
            {
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException(
                        "Entity table could not be updated with undologid in SQLite database!");
                }
            }
        }

        /// <summary>
        /// Swaps the live entity row with its backup, which is why one method serves both undo and
        /// redo: running it twice restores both rows. It first reads the live row and the backup
        /// for the step. It then writes the backup's values to the main table and the previous live
        /// values into the backup row under the same step ID. The returned change info carries the
        /// live values as the old entity and the restored values as the new one.
        /// </summary>
        private UpdateEntityChangeInfo PerformUndoRedoForUpdate(UndoStep undoStep)
        {
            var entityKey = new EntityKeyString(undoStep.EntityId);
            var action = Action.Update;
            var mainData = ReadMainDataByEntityId(undoStep.EntityId);
            var mainUndoData = ReadMainUndoDataByUndoStepId(undoStep.Id);
            // When the live row's stamp equals Resource.hiddenDeleteKeyWord, the stamp is cleared
            // and the change is reported as Insert. The row is then read again so the rest of the
            // method works with the cleared stamp.
            if (string.Equals(mainData.UndoStepId, Resource.hiddenDeleteKeyWord))
            {
                UpdateUndoLogId(undoStep.EntityId, null);
                action = Action.Insert;
                mainData = ReadMainDataByEntityId(undoStep.EntityId);
            }

            // File content is restored as stored. For other categories, when the live content
            // carries undoable attributes, the backup content is replaced by the result of
            // HandleUndoableAttributes on both. That merged content is what gets written to the
            // main table.
            if (undoStep.Type != EntityCategory.File)
            {


                if (undoableFlagAnalizer.CheckUndoableAttribute(mainData.Content))
                {
                    mainUndoData.Content = undoableFlagAnalizer.HandleUndoableAttributes(mainUndoData.Content, mainData.Content);
                }
            }
            using (
                var command = tableDataGateway.UpdateMainEntityCommand(
                    mainUndoData.MainEntryId,
                    mainUndoData.ParentId,
                    mainUndoData.CollectionUId,
                    mainUndoData.Created,
                    mainUndoData.LastModified,
                    mainUndoData.Content,
                    mainUndoData.Url))
            {
                // The main table update throws when the entity row does not exist, which stops the
                // method before the backup row is overwritten.
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException(
                        "Entity table could not be updated with undologid in SQLite database!");
                }
            }
            // The backup row now receives the pre-swap live values, including the unmerged live
            // content. A later call with the same step therefore swaps them back.
            using (
                var command = tableDataGateway.UpdateMainUndoEntityCommand(mainUndoData.UndoStepId,
                    mainData.MainEntryId,
                    mainData.ParentId,
                    mainData.CollectionUId,
                    mainData.Created,
                    mainData.LastModified,
                    mainData.Content,
                    mainData.Url))
            {
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException(
                        "Entity table could not be updated with undologid in SQLite database!");
                }
            }
            // A null ParentId becomes a null key. URLs are parsed as RelativeOrAbsolute, so both
            // forms are accepted.
            var oldEntity = new DomainEntity(entityKey, mainData.Created, mainData.LastModified, new Uri(mainData.Url, UriKind.RelativeOrAbsolute),
                                             mainData.CollectionUId, mainData.ParentId != null ? new EntityKeyString(mainData.ParentId) : null);
            var newEntity = new DomainEntity(entityKey, mainUndoData.Created, mainUndoData.LastModified, new Uri(mainUndoData.Url, UriKind.RelativeOrAbsolute),
                                             mainUndoData.CollectionUId, mainUndoData.ParentId != null ? new EntityKeyString(mainUndoData.ParentId) : null);
            return new UpdateEntityChangeInfo(action, undoStep.Type, oldEntity, newEntity);
        }

        /// <summary>
        /// Streams the rows of the query that joins the undo log to the change log. Rows with a
        /// change log ID come from Cache when the cached LastModified equals column 7 converted to
        /// UTC. Otherwise a new entry is built and replaces the cached one.
        /// </summary>
        private IEnumerable<UndoLogEntry> FindUndoLogEntries()
        {
            using (var selectCommand = tableDataGateway.CreateSelectUndoLogWithJoinToChangeLogTableCommand())
            {
                using (var reader = selectCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var changeLogId = reader.GetValue(4) as string;
                        if (string.IsNullOrEmpty(changeLogId))
                        {
                            // This is an external purge entry, these should always be regenerated
                            yield return CreateEntry(changeLogId, reader);
                        }
                        else
                        {
                            UndoLogEntry undoLogEntry;
                            // On a miss, TryGetValue leaves undoLogEntry null, and the next
                            // condition treats that like an outdated entry.
                            Cache.TryGetValue(changeLogId, out undoLogEntry);
                            if (undoLogEntry == null ||
                                undoLogEntry.LastModified != reader.GetDateTime(7).ToUniversalTime())
                            {
                                // Either we don't have a cached entry or the cached entry is outdated -> create a new one
                                undoLogEntry = CreateEntry(changeLogId, reader);
                                // Update the cache
                                Cache[changeLogId] = undoLogEntry;
                            }
                            yield return undoLogEntry;
                        }
                    }
                }
            }
        }

        private string InsertUndoStep(UndoLogEntry entry, Action action, EntityCategory category, EntityKey entityId)
        {
            // This insertion has to throw an exception otherwise the following queries will fail as the referenced
            // id in UndologEntry table (foreign key constraint) is missing!
            var undoStepId = Guid.NewGuid().ToString();
            // Step IDs are fresh GUID strings. Action and category are stored by enum member name
            // and parsed back with Enum.Parse in UndoStep.FromSqlDataReader, so renaming a member
            // breaks reading of existing rows.
            using (
                var command = tableDataGateway.CreateInsertUndoStepCommand(
                    undoStepId,
                    entry.Id.Value,
                    Enum.GetName(typeof(Action), action),
                    Enum.GetName(typeof(EntityCategory), category),
                    entityId.Value))
            {
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException("Undo step could not be inserted in SQLite database!");
                }
            }
            return undoStepId;
        }

        /// <summary>
        /// Returns the first backup row for the step. It throws ArgumentException when none exists,
        /// so every update step needs the backup that ProcessUndoStep writes.
        /// </summary>
        private MainUndoData ReadMainUndoDataByUndoStepId(string undoStepId)
        {
            using (var command = tableDataGateway.SelectMainUndoData(undoStepId))
            {
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return MainUndoData.FromMainUndoSqlDataReader(reader);
                    }
                }
            }
            throw new ArgumentException(string.Format("No MainUndo entry found for undostepid = '{0}'", undoStepId));
        }

        /// <summary>
        /// Unlike the backup read, this returns null when the entity row is missing.
        /// </summary>
        private MainUndoData ReadMainDataByEntityId(string entityId)
        {
            using (var command = tableDataGateway.SelectMainEntityData(entityId))
            {
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return MainUndoData.FromMainSqlDataReader(reader);
                    }
                }
            }

            return null;
        }

        // Device and File steps are handled by the entity pass, all other steps by the
        // association pass.
        private static bool IsEntityStep(UndoStep undoStep)
        {
            return undoStep.Type == EntityCategory.Device || undoStep.Type == EntityCategory.File;
        }

        private IEnumerable<UndoStep> ReadAssociationUndoStepByUndoLogId(EntityKey undologId)
        {
            // Covers Assoc and every category other than Device and File.
            return ReadUndoStepsByUndoLogId(undologId).Where(undoStep => !IsEntityStep(undoStep));
        }

        private IEnumerable<UndoStep> ReadEntityUndoStepByUndoLogId(EntityKey undologId)
        {
            return ReadUndoStepsByUndoLogId(undologId).Where(IsEntityStep);
        }

        /// <summary>
        /// The reader stays open while callers such as GroupAndPerformUndoRedoEntityActions and
        /// UndoAssociations run update commands between reads. Each call opens a new query, so the
        /// entity pass and the association pass read the steps separately.
        /// </summary>
        private IEnumerable<UndoStep> ReadUndoStepsByUndoLogId(EntityKey undologId)
        {
            using (var selectStepCommand = tableDataGateway.CreateSelectUndoStepByUndoLogIdCommand(undologId.Value))
            {
                using (var reader = selectStepCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return UndoStep.FromSqlDataReader(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Falls back to DateTime.MinValue when the entity has no row, so a missing entity still
        /// yields a row version instead of an exception.
        /// </summary>
        private string GenerateEtag(UndoStep undoStep)
        {
            var lastModified = DateTime.MinValue;
            using (var selectStepCommand =
                tableDataGateway.CreateSelectLastModifiedValueCommand(undoStep.EntityId, undoStep.Type))
            {
                using (var reader = selectStepCommand.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        lastModified = reader.GetDateTime(0).ToUniversalTime();
                    }
                }
            }

            return RowVersion.Create(lastModified).Value;
        }

        /// <summary>
        /// Device and File change infos take their URL and row version from the current main row.
        /// Assoc change infos look the association up in associationRepository. Any other category
        /// throws NotImplementedException.
        /// </summary>
        private ChangeInfo CreateChangeInfo(UndoStep undoStep, Action action)
        {
            switch (undoStep.Type)
            {
                case EntityCategory.Device:
                case EntityCategory.File:
                    var entityMainData = ReadMainDataByEntityId(undoStep.EntityId);
                    return new InsertDeleteEntityChangeInfo(new EntityKeyString(undoStep.EntityId), action, undoStep.Type, new RestUri(entityMainData.Url, UriKind.Relative), RowVersion.Create(entityMainData.LastModified).Value);
                case EntityCategory.Assoc:
                    return new AssociationChangeInfo(new EntityKeyString(undoStep.EntityId), action, undoStep.Type, associationRepository.GetById(new EntityKeyString(undoStep.EntityId)));
                default:
                    throw new NotImplementedException("Undostep type: " + undoStep.Type + " is not supported.");
            }
        }

        private IEnumerable<IChangeInfo> GetRestoredAssociationsEvents(EntityKey entryId)
        {
            // ToList fixes the query result at call time. UndoRedo relies on this to capture the
            // association state before the association pass.
            return GetAssociationEvents(entryId, Action.Insert).ToList();
        }

        private IEnumerable<AssociationChangeInfo> GetAssociationEvents(EntityKey entryId, Action action)
        {
            var associations = GetAssociationsByUndoLogId(entryId.Value);
            foreach (var association in associations)
            {
                yield return new AssociationChangeInfo(association.Id, action, EntityCategory.Assoc, association);
            }
        }

        private void EventAffectedAssociations(EntityKey entryId, ICollection<IChangeInfo> changedData)
        {
            // The lazy query runs here, as Foreach enumerates it, after all passes have finished.
            var events = GetAssociationEvents(entryId, Action.Delete);
            events.Foreach(changedData.Add);
        }

        #region helper class

        /// <summary>
        /// One row of the undo step table. Columns 0, 2, 3 and 4 are read and column 1 is skipped.
        /// Action and category must match enum member names exactly, because Enum.Parse here is
        /// case-sensitive.
        /// </summary>
        private class UndoStep
        {
            public string Id { get; private set; }

            public string EntityId { get; private set; }

            public Action Action { get; private set; }

            public EntityCategory Type { get; private set; }

            public static UndoStep FromSqlDataReader(IDataReader reader)
            {
                var undoStep = new UndoStep
                       {
                           Id = reader.GetString(0),
                           Action = (Action)Enum.Parse(typeof(Action), reader.GetString(2)),
                           Type = (EntityCategory)Enum.Parse(typeof(EntityCategory), reader.GetString(3)),
                           EntityId = reader.GetString(4)
                       };
                return undoStep;
            }
        }

        /// <summary>
        /// Holds one row of either the main entity table or its backup table, and the two factories
        /// read different layouts. The backup row starts with the step ID, while the main row ends
        /// with a nullable stamp column that is stored in UndoStepId. Content alone has a public
        /// setter, so PerformUndoRedoForUpdate can merge attributes into it.
        /// </summary>
        private class MainUndoData
        {
            public string UndoStepId { get; private set; }

            public string MainEntryId { get; private set; }

            public string ParentId { get; private set; }

            public string CollectionUId { get; private set; }

            public DateTime Created { get; private set; }

            public DateTime LastModified { get; private set; }

            public byte[] Content { get; set; }

            public string Url { get; private set; }

            /// <summary>
            /// Column 6 is cast straight to a byte array, so it must hold a blob. Parent and
            /// collection IDs map a database null to null.
            /// </summary>
            public static MainUndoData FromMainUndoSqlDataReader(IDataReader reader)
            {
                var mainUndoData = new MainUndoData
                                       {
                                           UndoStepId = reader.GetString(0),
                                           MainEntryId = reader.GetString(1),
                                           ParentId = reader.IsDBNull(2)? null : reader.GetString(2),
                                           CollectionUId = reader.IsDBNull(3) ? null : reader.GetString(3),
                                           Created = reader.GetDateTime(4).ToUniversalTime(),
                                           LastModified = reader.GetDateTime(5).ToUniversalTime(),
                                           Content = (byte[])reader[6],
                                           Url = reader.GetString(7)
                                       };
                return mainUndoData;
            }

            /// <summary>
            /// The layout is shifted one column left of the backup read, with the stamp last at
            /// column 7, where it may be a database null.
            /// </summary>
            public static MainUndoData FromMainSqlDataReader(IDataReader reader)
            {
                var mainUndoData = new MainUndoData
                                       {
                                            MainEntryId = reader.GetString(0),
                                            ParentId = reader.IsDBNull(1) ? null : reader.GetString(1),
                                            CollectionUId = reader.IsDBNull(2) ? null : reader.GetString(2),
                                            Created = reader.GetDateTime(3).ToUniversalTime(),
                                            LastModified = reader.GetDateTime(4).ToUniversalTime(),
                                            Content = (byte[])reader[5],
                                            Url = reader.GetString(6),
                                            UndoStepId = reader.IsDBNull(7) ? null : reader.GetString(7)
                                       };
                return mainUndoData;
            }
        }

        #endregion helper class

        #endregion data access

        #endregion private methods
    }
}
