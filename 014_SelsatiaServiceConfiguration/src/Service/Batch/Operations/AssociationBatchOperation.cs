/*
 * Applies one batch entry to associations. An insert writes a new association. A delete either
 * removes the association or keeps it and re-tags its undo log entry, and both delete branches
 * drop it from the data context's association cache. When an event collection is given, each
 * change adds an association-changed event built from the link factory's view of the association.
 * Batch operations other than Insert and Delete fall through the switch and do nothing.
 */
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.EntityContainer.Batch;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Service.Data;
using System;
using System.Linq;

namespace Selsatia.Service.Configuration.Service.Batch.Operations
{
    public class AssociationBatchOperation : BatchOperationTemplate, IBatchOperation
    {
        private readonly ILinkFactory linkFactory;

        public AssociationBatchOperation(ILinkFactory linkFactory)
        {
            this.linkFactory = linkFactory;
        }

        public override void Process(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            switch (entry.Batch.Operation)
            {
                case BatchOperation.Insert:
                    // A direct cast, so an entry that is not an IAssociationEntry throws
                    // InvalidCastException.
                    ILink association = ((IAssociationEntry)entry).Association;
                    var insertAssociation = this.ExecuteInsert(entry.Batch.Url, association, dataContext);

                    // Insert may return null; in that case no Create event is added.
                    if (eventCollection != null && insertAssociation != null)
                    {
                        this.AddEvent(entry.Batch.Url, insertAssociation, ChangeAction.Create, eventCollection);
                    }

                    break;
                case BatchOperation.Delete:
                    // Undoable true leads to a real delete; false keeps the row and tags its undo
                    // log entry with the hidden-delete keyword.
                    if (entry.Batch.Undoable)
                    {
                        this.ExecuteDelete(entry.Batch.Url, dataContext, eventCollection);
                    }
                    else
                    {
                        this.HideUndoableEntry(entry.Batch.Url, dataContext, eventCollection);
                    }

                    // The cache entry is keyed by entry.Url and removed in both delete branches.
                    dataContext.RemoveAssociationFromCache(entry.Url);

                    break;
            }
        }

        private void HideUndoableEntry(RestUri url, IDataContext dataContext, IEventCollection eventCollection)
        {
            IAssociationPersistence persistence = dataContext.CreateAssociationPersistence();
            // The association is read first because its Id keys the undo log update and its data
            // feeds the event.
            var deleteAssociation = persistence.Get(url);

            var undoRepository = dataContext.UndoRepository();
            undoRepository.UpdateUndoLogId(deleteAssociation.Id.Value, EntityCategory.Assoc, Resource.hiddenDeleteKeyWord);

            if (eventCollection != null)
            {
                this.AddEvent(url, deleteAssociation, ChangeAction.Delete, eventCollection);
            }
        }

        private void ExecuteDelete(RestUri url, IDataContext dataContext, IEventCollection eventCollection)
        {
            IAssociationPersistence persistence = dataContext.CreateAssociationPersistence();
            IAssociation deleteAssociation = persistence.Get(url);
            // The event is built before Delete so the association's data is still readable.
            if (eventCollection != null)
            {
                this.AddEvent(url, deleteAssociation, ChangeAction.Delete, eventCollection);
            }

            persistence.Delete(url);
        }

        private IAssociation ExecuteInsert(RestUri url, ILink association, IDataContext dataContext)
        {
            IAssociationPersistence associationPersistence = dataContext.CreateAssociationPersistence();
            // otherEnd is the first end whose root URL differs from the parent entity's root in
            // url; First throws InvalidOperationException if every end shares that root.
            LinkEnd otherEnd = association.Ends.First(end => !url.ParentEntityUrl.RootUrl.Equals(end.Href.RootUrl));
            string sortIndex = string.Empty;
            // With two or more ends, sortIndex comes from the first end other than otherEnd; with
            // one end it stays empty. Example: ends A (parent root) and B give otherEnd B, and
            // Insert receives A.SortIndex then B.SortIndex.
            if (association.Ends.Count() > 1)
            {
                sortIndex = association.Ends.First(e => !e.Equals(otherEnd)).SortIndex;
            }

            return associationPersistence.Insert(url, otherEnd.Href, association.Removable, sortIndex, otherEnd.SortIndex);
        }

        private void AddEvent(RestUri url, IAssociation association, ChangeAction changeAction, IEventCollection eventCollection)
        {
            // The change time is local time from DateTime.Now.
            AssociationChangedEventArgs eventArgs = new AssociationChangedEventArgsBuilder().WithAction(url, this.linkFactory.Create(association), changeAction).WithChangedTime(System.DateTime.Now).Build();
            eventCollection.Add(eventArgs);
        }
    }
}
