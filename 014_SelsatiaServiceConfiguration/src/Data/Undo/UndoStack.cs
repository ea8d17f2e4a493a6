using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Undo.Converter;
using Selsatia.Service.Configuration.Event.Collector;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    /// The undo stack of one project. Every operation writes one undo log, holding its steps; a
    /// log that can be undone is undoable, an undone log waits for redo. Undo goes from the newest
    /// undoable log down to the given one, redo from the oldest undone log up to the given one;
    /// the changes they cause go to the event collector. A new operation drops what waits for redo.
    /// </summary>
    public class UndoStack : IUndoStack
    {
        private readonly RestUri url;
        private readonly EntityKey projectId;
        private readonly IChangeInfoConverter changeInfoConverter;
        private readonly IEntityKeyFactory entityKeyFactory;
        private readonly IEventCollector eventCollector;

        public UndoStack(RestUri url, EntityKey projectId, IUndoRepository repository, IChangeInfoConverter changeInfoConverter, IEntityKeyFactory entityKeyFactory, IEventCollector eventCollector)
        {
            this.url = url;
            this.projectId = projectId;
            Repository = repository;
            this.changeInfoConverter = changeInfoConverter;
            this.entityKeyFactory = entityKeyFactory;
            this.eventCollector = eventCollector;
        }

        public IEnumerable<UndoLogEntry> UndoItems => ProjectLogs().Where(log => log.Undoable).OrderByDescending(log => log.SequenceNumber);

        public IEnumerable<UndoLogEntry> RedoItems => ProjectLogs().Where(log => !log.Undoable).OrderBy(log => log.SequenceNumber);

        public IUndoLogContext CurrentUndoLogContext { get; private set; }

        public IUndoRepository Repository { get; private set; }

        public void Undo(EntityKey endId)
        {
            Move(UndoItems.ToList(), endId, false, Repository.Undo);
        }

        public void Redo(EntityKey endId)
        {
            Move(RedoItems.ToList(), endId, true, Repository.Redo);
        }

        public IUndoLogContext CreateContext()
        {
            CurrentUndoLogContext = new UndoLogContext(this);
            return CurrentUndoLogContext;
        }

        public void PushOnStack(IUndoLogContext context, EntityKey id, Action action, EntityCategory category)
        {
            if (context.Log == null)
            {
                RedoItems.ToList().ForEach(log => Repository.Delete(log.Id));
                var logUrl = url.AppendId(Guid.NewGuid().ToString());
                context.Log = Repository.Insert(entityKeyFactory.FromUrl(logUrl), logUrl, projectId);
            }

            Repository.ProcessUndoStep(context.Log, action, category, id);
        }

        public void ClearUndoStack()
        {
            ProjectLogs().ToList().ForEach(log => Repository.Delete(log.Id));
        }

        private IEnumerable<UndoLogEntry> ProjectLogs() => Repository.Logs.Where(log => projectId.Equals(log.ParentId));

        private void Move(IList<UndoLogEntry> logs, EntityKey endId, bool undoable, Func<EntityKey, IEnumerable<IChangeInfo>> step)
        {
            if (!logs.Any(log => log.Id.Equals(endId)))
            {
                throw new UndoStackException($"{endId} is not on the {(undoable ? "redo" : "undo")} stack");
            }

            foreach (var log in logs)
            {
                var changedTime = DateTime.UtcNow;
                foreach (var changeInfo in step(log.Id).ToList())
                {
                    foreach (var args in changeInfoConverter.Convert(changeInfo, changedTime) ?? Enumerable.Empty<Event.Args.ResourceChangedEventArgs>())
                    {
                        eventCollector?.AddItem(args);
                    }
                }

                log.Undoable = undoable;
                Repository.Update(log);
                if (log.Id.Equals(endId))
                {
                    break;
                }
            }
        }
    }
}
