/*
 * Applies one batch entry to binary files, mirroring the document operation. Insert and update
 * pass the stream entry's content to the file persistence and add their own events when given an
 * event collection. Delete passes the collection on to the persistence. Any other batch operation
 * throws NotSupportedException naming that operation.
 */
using Selsatia.BaseSystem.Data.File;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.EntityContainer.Batch;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Service.Data;
using System;

namespace Selsatia.Service.Configuration.Service.Batch.Operations
{
    public class FileBatchOperation : BatchOperationTemplate, IBatchOperation
    {
        public override void Process(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            switch (entry.Batch.Operation)
            {
                case BatchOperation.Insert:
                    // The entry is cast before any persistence is created, so a non-stream entry
                    // fails without touching storage.
                    this.ProcessInsert(CastStreamEntry(entry), dataContext, eventCollection);
                    break;
                case BatchOperation.Delete:
                    this.ExecuteDelete(entry, dataContext, eventCollection);
                    break;
                case BatchOperation.Update:
                    this.ProcessUpdate(CastStreamEntry(entry), dataContext, eventCollection);
                    break;
                default:
                    throw new NotSupportedException($"Batch operation not supported ({entry.Batch.Operation})");
            }
        }

        /// <summary>
        /// Uses as with a null check so a wrong entry type surfaces as ArgumentException.
        /// </summary>
        private static IStreamEntry CastStreamEntry(IEntry entry)
        {
            IStreamEntry streamEntry = entry as IStreamEntry;
            if (streamEntry == null)
            {
                throw new ArgumentException("entry must be of type IStreamEntry");
            }
            return streamEntry;
        }

        private void ProcessUpdate(IStreamEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            // The content stream goes straight to the persistence; this class neither reads nor
            // disposes it.
            IFileEntity updatedFile = dataContext.CreateFilePersistence().Update(entry.Batch.Url, entry.Content);

            if (eventCollection != null)
            {
                this.AddUpdateEvent(entry.Batch.Url, updatedFile, eventCollection);
            }
        }

        private void ExecuteDelete(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            IFilePersistence persistence = dataContext.CreateFilePersistence();
            // No event is added here; the collection, possibly null, is handed to Delete.
            persistence.Delete(entry.Batch.Url, eventCollection);
        }

        private void ProcessInsert(IStreamEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            IFileEntity insertedFile = dataContext.CreateFilePersistence().Insert(entry.Batch.Url, entry.Content);

            if (eventCollection != null)
            {
                this.AddInsertEvent(entry.Batch.Url, insertedFile, eventCollection);
            }
        }
    }
}
