/*
 * Handles only delete entries, and only by hiding them: the entity stays stored and its undo log
 * entry is re-tagged with the hidden-delete keyword. An entity-changed Delete event is added when
 * an event collection is given. Any other operation throws NotSupportedException.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.Data;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.EntityContainer.Batch;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using System;

namespace Selsatia.Service.Configuration.Service.Batch.Operations
{
    public class HideDeleteBatchOperation : BatchOperationTemplate, IBatchOperation
    {
        private readonly IEntityKeyFactory entityKeyFactory;

        public HideDeleteBatchOperation(IEntityKeyFactory entityKeyFactory)
        {
            this.entityKeyFactory = entityKeyFactory;
        }

        public override void Process(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            switch (entry.Batch.Operation)
            {
                case BatchOperation.Delete:
                    this.HideUndoableEntry(entry, dataContext, eventCollection);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        private void HideUndoableEntry(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            // The key is derived from the batch URL alone; the entity itself is never read.
            EntityKey entityKey = this.entityKeyFactory.FromUrl(entry.Batch.Url);

            var undoRepository = dataContext.UndoRepository();
            // Unlike the association hide, this overload takes no entity category, only the key
            // value and the keyword.
            undoRepository.UpdateUndoLogId(entityKey.Value, Resource.hiddenDeleteKeyWord);

            if (eventCollection != null)
            {
                // The event carries the key and URL with local time from DateTime.Now.
                eventCollection.Add(new EntityChangedEventArgsBuilder()
                            .WithAction(entityKey, entry.Batch.Url, ChangeAction.Delete)
                            .WithChangedTime(DateTime.Now)
                            .Build());
            }
        }
    }
}
