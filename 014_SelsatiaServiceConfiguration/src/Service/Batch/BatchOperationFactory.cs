/*
 * Picks the operation that will execute a batch entry, based on the kind of collection the entry's
 * batch URL addresses in the project's data model. Operations are obtained by name from an
 * injected creator, so each name used here must be one that creator can resolve. Entity, file and
 * association collections are handled; anything else is rejected with NotSupportedException.
 */
namespace Selsatia.Service.Configuration.Service.Batch
{
  using System;

  using Selsatia.Service.Configuration.DataModel;
  using Selsatia.Service.Configuration.EntityContainer.Batch;
  using Selsatia.Service.Configuration.EntityContainer;
  using Selsatia.Service.Configuration.Service.DataModel;
  using Selsatia.Service.Configuration.Service.Batch.Operations;

  public class BatchOperationFactory : IBatchOperationFactory
  {
    private readonly IDataModelService dataModelService;
    private readonly Func<string, IBatchOperation> namedBatchOperationCreator;

    public BatchOperationFactory(
      IDataModelService dataModelService,
      Func<string, IBatchOperation> namedBatchOperationCreator)
    {
      this.dataModelService = dataModelService;
      this.namedBatchOperationCreator = namedBatchOperationCreator;
    }

    public IBatchOperation Get(IEntry entry)
    {
      // The data model is looked up by the batch URL, and the collection is then resolved within
      // it from the same URL string.
      var collection = this.dataModelService.Get(entry.Batch.Url).GetCollection(entry.Batch.Url.ToString());

      if (collection is EntityCollection)
      {
        // Non-undoable deletes are sent to the hide-delete operation before any other check, for
        // entity and file collections alike; undoable deletes fall through to the regular
        // operation.
        if (!entry.Batch.Undoable && entry.Batch.Operation == BatchOperation.Delete)
        {
          return this.namedBatchOperationCreator("HideDeleteBatchOperation");
        }

        // An insert into the project entity collection runs the document operation together with
        // the data model cache insert operation, passed to the composite in that order.
        if (entry.Batch.Operation == BatchOperation.Insert && collection.Uid == Definitions.ProjectEntityCollectionUid)
        {
            return new BatchOperationComposite(
                this.namedBatchOperationCreator("document"),
                this.namedBatchOperationCreator("DataModelCacheInsertProjectBatchOperation"));
        }

        return this.namedBatchOperationCreator("document");
      }

      if (collection is FileCollection)
      {
        if (!entry.Batch.Undoable && entry.Batch.Operation == BatchOperation.Delete)
        {
          return this.namedBatchOperationCreator("HideDeleteBatchOperation");
        }

        return this.namedBatchOperationCreator("file");
      }

      if (collection is AssociationCollection)
      {
        // Association collections use a single operation whatever the undo flag or the action is.
        return this.namedBatchOperationCreator("association");
      }

      // A null collection also ends here, because none of the type checks above match null.
      throw new NotSupportedException(string.Format("Batch url does not address a collection that is supported by batch operations ({0})", entry.Batch.Url));
    }
  }
}
