/*
 * Performs an undo or redo on a project's undo stack and records matching change log entries.
 * Create builds an undo-enabled data context for the project of the requested log entry and,
 * inside a write transaction, calls Undo or Redo with that entry's key. It then collects the same
 * project's undo log entries from the stack's first item up to the target, writes a change log
 * entry for each one with content, and commits. The pre-filtered events are published and returned
 * with 200. Failures yield 500, an open transaction is rolled back, and the context goes back to
 * the pool.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.DataContext.Pool;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Extended;
using Selsatia.Service.Configuration.Filter;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Handler.Result.Builder;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.ChangeLog;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Handler.UndoRedo.Parser;
using log4net;

namespace Selsatia.Service.Configuration.Handler.UndoRedo
{
    public class UndoRedoHandler : IHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UndoRedoHandler));

        private readonly IDataContextPool dataContextPool;
        private readonly IEventFactory<IEventCollection> eventFactory;
        private readonly IFilter<IEventCollection> eventPreProcessor;
        private readonly IDtoFactory dtoFactory;
        private readonly IEntityKeyFactory entityKeyFactory;

        public UndoRedoHandler(
            IDataContextPool dataContextPool,
            IEventFactory<IEventCollection> eventFactory,
            IFilter<IEventCollection> eventPreProcessor,
            IDtoFactory dtoFactory,
            IEntityKeyFactory entityKeyFactory)
        {
            this.dataContextPool = dataContextPool;
            this.eventFactory = eventFactory;
            this.eventPreProcessor = eventPreProcessor;
            this.dtoFactory = dtoFactory;
            this.entityKeyFactory = entityKeyFactory;
        }

        public ExecutionContext ExecutionThread => ExecutionContext.ForkWorkerThread;

        public IRequestParser Parser => new UndoRedoRequestParser();

        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            // The cast relies on Parser having produced an UndoRedoRequestParameter for this
            // request.
            var undoRedoParameter = (UndoRedoRequestParameter) parameter;

            using (var publishEvent = this.eventFactory.GetEvent())
            {
                // Events raised while the stack changes are collected here with the undo/redo
                // source set.
                var eventCollection = new EventCollectionBuilder().WithSource(EventSource.UndoRedo).Build();

                // The log entry's own key is both the argument to Undo or Redo and the end point
                // of the collected range, while the context is keyed by the entry's project.
                var currentId = entityKeyFactory.FromUrl(undoRedoParameter.LogEntryUrl);
                // Created outside both try blocks, so a failure here propagates to the caller
                // instead of becoming a 500.
                var dataContext = this.dataContextPool.Factory.CreateWithUndo(
                    entityKeyFactory.FromUrl(undoRedoParameter.LogEntryUrl.ProjectUrl), eventCollection);
                dataContext.UserName = httpRequest.UserName;
                try
                {
                    try
                    {
                        dataContext.BeginTransaction(TransactionType.Write);

                        EntityKey keyOfChange;
                        IEnumerable<UndoLogEntry> logs;
                        if (undoRedoParameter.IsUndo)
                        {
                            // The first undo item's key is read before Undo changes the stack and
                            // marks where the collected range starts. An empty stack makes First
                            // throw, which ends in the generic 500 below.
                            keyOfChange = dataContext.UndoStack.UndoItems.First().Id;
                            dataContext.UndoStack.Undo(currentId);
                            logs = dataContext.UndoStack.Repository.FindUndoLogEntriesWithChangeLog();
                            // After an undo, the entries of interest are those no longer undoable,
                            // sorted by descending sequence number before the range walk.
                            logs = logs.Where(e => e.Undoable.Equals(false));
                            logs = logs.OrderByDescending(e => e.SequenceNumber);
                        }
                        else
                        {
                            keyOfChange = dataContext.UndoStack.RedoItems.First().Id;
                            dataContext.UndoStack.Redo(currentId);
                            logs = dataContext.UndoStack.Repository.FindUndoLogEntriesWithChangeLog();
                            // A redo takes the entries that are undoable again and keeps the
                            // repository's order, unlike the undo branch.
                            logs = logs.Where(e => e.Undoable.Equals(true));
                        }

                        // Keeps only entries whose URL belongs to the same project as the target
                        // log entry.
                        logs = logs.Where(cl => RestUri.FromUri(cl.Url).ProjectId.Equals(undoRedoParameter.LogEntryUrl.ProjectId));
                        logs = GetUndoRedoChangeLogContents(keyOfChange, currentId, logs);

                        using (var changeLog = dataContext.CreateBuildEventedChangeLog(undoRedoParameter.LogEntryUrl.ProjectUrl))
                        {
                            if (changeLog != null)
                            {
                                // An entry without a change log (a batch without history key) has none to record.
                                logs.Where(ule => ule.ChangelogContent != null).Foreach(
                                    ule =>
                                        changeLog.CreateChangeLogUndoRedoEntry(
                                            undoRedoParameter.IsUndo
                                                ? ChangeLogAction.Undo
                                                : ChangeLogAction.Redo, ule));
                            }
                        }

                        // Events are filtered and published only after the commit succeeds.
                        dataContext.Commit();

                        var filteredEventCollection = eventPreProcessor.Execute(eventCollection);
                        publishEvent.Publish(filteredEventCollection);

                        var dataHandlerResultBuilder = new DataHandlerResultBuilder(this.dtoFactory.Create(filteredEventCollection));
                        return dataHandlerResultBuilder
                            .WithStatusCode(200)
                            .Build();
                    }
                    catch (UndoStackException usx)
                    {
                        var message = string.Format("{0}. {1}", httpRequest.Url, usx.Message);
                        Log.Error(message);
                        return new HandlerResult(message, 500);
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format("{0}: Undo/Redo operation failed. See log file for detailed information.", httpRequest.Url);
                        Log.Error(message, ex);
                        return new HandlerResult(message, 500);
                    }
                    finally
                    {
                        // Rolls back whenever the context still reports a transaction. This also
                        // runs after a catch has returned.
                        if (dataContext.Transaction.HasValue)
                        {
                            dataContext.Rollback();
                        }
                    }
                }
                catch (Exception readException)
                {
                    // Only exceptions that escape the inner handlers reach here, such as one
                    // thrown by Rollback in the inner finally.
                    var message = "Reading undo/redo items from database failed.";
                    Log.Error(message, readException);
                    return new HandlerResult(message, 500);
                }
                finally
                {
                    // Returns the context to the pool on every path once it has been created.
                    dataContextPool.DisposeContext(dataContext);
                }
            }
        }

        /// <summary>
        /// Only Create is supported; the other verbs answer 405.
        /// </summary>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        // Collects the log entries from the one with startId up to and including the one with endId.
        private IEnumerable<UndoLogEntry> GetUndoRedoChangeLogContents(
            EntityKey startId,
            EntityKey endId,
            IEnumerable<UndoLogEntry> logs)
        {
            // Example: with entries A, B, C, D in that order, startId B and endId C give [B, C].
            // If startId never appears, the result is empty. If endId never appears, everything
            // from startId onward is kept. If endId comes before startId, the walk stops with
            // nothing collected.
            var contents = new List<UndoLogEntry>();
            var isTargetReached = false;
            foreach (var log in logs)
            {
                if (log.Id.Equals(startId))
                {
                    isTargetReached = true;
                }
                if (isTargetReached)
                {
                    contents.Add(log);
                }
                if (log.Id.Equals(endId))
                {
                    break;
                }
            }
            return contents;
        }
    }
}
