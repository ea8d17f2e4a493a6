/*
 * Applies one batch entry to XML documents through the data context's document persistence. Insert
 * and update parse the entry's text and pass its root element on, while delete passes only the
 * batch URL. Insert and update add their own change events through the template's helpers when an
 * event collection is given. Delete hands the collection to the persistence layer instead, and
 * operations other than these three do nothing.
 */
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.EntityContainer.Batch;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Service.Data;
using System;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Service.Batch.Operations
{
    public class DocumentBatchOperation : BatchOperationTemplate, IBatchOperation
    {
        public override void Process(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            switch (entry.Batch.Operation)
            {
                case BatchOperation.Insert:
                    ITextEntry insert = CastTextEntry(entry);
                    this.ExecuteInsert(insert, dataContext, eventCollection);
                    break;
                case BatchOperation.Delete:
                    RestUri delete = entry.Batch.Url;
                    this.ExecuteDelete(delete, dataContext, eventCollection);
                    break;
                case BatchOperation.Update:
                    ITextEntry update = CastTextEntry(entry);
                    this.ExecuteUpdate(update, dataContext, eventCollection);
                    break;
            }
        }

        /// <summary>
        /// Uses as with a null check so a wrong entry type surfaces as ArgumentException rather
        /// than InvalidCastException.
        /// </summary>
        private static ITextEntry CastTextEntry(IEntry entry)
        {
            ITextEntry textEntry = entry as ITextEntry;
            if (textEntry == null)
            {
                throw new ArgumentException("entry must be of type ITextEntry");
            }
            return textEntry;
        }

        private void ExecuteDelete(RestUri url, IDataContext dataContext, IEventCollection eventCollection)
        {
            IDocumentPersistence persistence = dataContext.CreateDocumentPersistence();
            // No event is added here; the collection, possibly null, goes to Delete.
            persistence.Delete(url, eventCollection);
        }

        private void ExecuteUpdate(ITextEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            IDocumentPersistence persistence = dataContext.CreateDocumentPersistence();
            // XDocument.Parse throws on malformed content before Update is called.
            XmlEntity updatedEntity = persistence.Update(entry.Batch.Url, XDocument.Parse(entry.Content).Root);

            if (eventCollection != null)
            {
                this.AddUpdateEvent(entry.Batch.Url, updatedEntity, eventCollection);
            }
        }

        private void ExecuteInsert(ITextEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            IDocumentPersistence persistence = dataContext.CreateDocumentPersistence();
            // As with update, malformed content fails in XDocument.Parse before Insert is reached.
            XmlEntity insertedEntity = persistence.Insert(entry.Batch.Url, XDocument.Parse(entry.Content).Root);

            if (eventCollection != null)
            {
                this.AddInsertEvent(entry.Batch.Url, insertedEntity, eventCollection);
            }
        }
    }
}
