/*
 * Runs every entry of a batch feed against one shared data context inside a single write
 * transaction, choosing each entry's operation from the batch operation factory. The first entry
 * fixes the project URL and the undo mode; later entries must match both, and the data context is
 * created lazily for that first entry. Operations add their events to one collection, which is
 * filtered and published before the transaction is committed. Any exception rolls the transaction
 * back and is rethrown, and a context that was created is handed back to the factory for disposal.
 */
namespace Selsatia.Service.Configuration.Service.Batch
{
  using System;

  using Selsatia.BaseSystem.Url;
  using Selsatia.Service.Configuration.ChangeLog;
  using Selsatia.Service.Configuration.Data;
  using Selsatia.Service.Configuration.Data.DataContext;
  using Selsatia.Service.Configuration.Event.Args;
  using Selsatia.Service.Configuration.Event.Extended;
  using Selsatia.Service.Configuration.EntityContainer;
  using Selsatia.Service.Configuration.Filter;
  using Selsatia.Service.Configuration.EntityContainer.Batch;

  public class BatchService : IBatchService
  {
    private readonly IBatchOperationFactory batchOperationFactory;

    private readonly IDataContextFactory dataContextFactory;

    private readonly IEventFactory<IEventCollection> eventFactory;

    private readonly Func<EventSource, IEventCollection> eventCollectionCreator;

    public BatchService(
      IBatchOperationFactory batchOperationFactory, 
      IDataContextFactory dataContextFactory,
      IEventFactory<IEventCollection> eventFactory,
      Func<EventSource, IEventCollection> eventCollectionCreator)
    {
      this.batchOperationFactory = batchOperationFactory;
      this.dataContextFactory = dataContextFactory;
      this.eventFactory = eventFactory;
      this.eventCollectionCreator = eventCollectionCreator;
    }

    /// <summary>
    /// With an empty feed no data context is created, so no change log entry is written and nothing
    /// is committed, but the filter still runs on the empty event collection and its result is
    /// published and returned.
    /// </summary>
    public IEventCollection Execute(IBatchEntityContainerReader containerReader, string userName, IFilter<IEventCollection> eventPreProcessorFilter)
    {
      RestUri projectUrl = null;
      IDataContext defaultDataContext = null;
      var eventCollection = this.eventCollectionCreator(EventSource.NotSet);
      // Starts as true, but the comparison against each entry only happens once the first entry
      // has created the context, so the first entry decides the mode.
      bool? undoable = true;

      IEventCollection filteredEventCollection;

      try
      {

        foreach (var entry in containerReader.GetEntries())
        {
          // The first entry's project URL becomes the reference that every later entry is compared
          // with.
          if (projectUrl == null)
          {
            projectUrl = entry.Batch.Url.ProjectUrl;
          }

          IsEntryChildrenOfProject(entry, projectUrl);

          // Example: if entry one is undoable and entry two is not, entry two fails here and the
          // whole batch is rolled back.
          if (defaultDataContext != null && undoable != entry.Batch.Undoable)
          {
            throw new BatchOperationException(entry.Url, "A batch feed must not contain undoable and not undoable entries!");
          }

          undoable = entry.Batch.Undoable;

          if (defaultDataContext == null)
          {
            // The context is created and its write transaction begun only once; for an undoable
            // batch a new undo operation is started before any entry executes.
            defaultDataContext = this.CreateDataContext(userName, eventCollection, entry.Batch.Url.ProjectUrl, (bool)undoable);

            defaultDataContext.BeginTransaction(TransactionType.Write);

            if ((bool)undoable)
            {
              defaultDataContext.StartNewUndoOperation();
            }
          }

          // The operation is chosen per entry, so one batch can mix document, file and association
          // operations.
          var batchOperation = this.batchOperationFactory.Get(entry);
          batchOperation.Execute(entry, defaultDataContext, eventCollection);
        }

        // Create changelog entry, if a change log key was provided
        if (defaultDataContext != null)
        {
          this.CreateChangeLogEntry(
              defaultDataContext,
              projectUrl,
              containerReader.ChangeLogKey,
              containerReader.ChangeLogParameter);
        }

        // Events are filtered and published before Commit, so an exception thrown while publishing
        // still reaches the catch block and rolls the transaction back.
        filteredEventCollection = eventPreProcessorFilter.Execute(eventCollection);
        FireEventCollection(filteredEventCollection);

        if (defaultDataContext != null)
        {
          // Commit transaction and save changes made to the data
          defaultDataContext.Commit();
        }
      }
      catch (Exception)
      {
        // Rollback any changes made to the database is the operation failed.
        if (defaultDataContext != null)
        {
          defaultDataContext.Rollback();
        }

        // A bare throw rethrows the original exception with its stack trace intact.
        throw;
      }
      finally
      {
        if (defaultDataContext != null)
        {
          // Dispose of the data context
          this.dataContextFactory.DisposeContext(defaultDataContext);
        }
      }

      // Return event collection to service
      return filteredEventCollection;
    }

    /// <summary>
    /// The check runs only when a reference URL is set; because the caller sets it from the first
    /// entry beforehand, every entry is compared, the first one against itself.
    /// </summary>
    private static void IsEntryChildrenOfProject(IEntry entry, RestUri projectUrl)
    {
      if (projectUrl != null)
      {
        if (!entry.Batch.Url.ProjectUrl.Equals(projectUrl))
        {
          throw new Exception("Entries does not have all the same project id");
        }
      }
    }

    /// <summary>
    /// An entry is written only when the context returns a change log and the key is neither null,
    /// empty nor whitespace; a returned change log is disposed either way.
    /// </summary>
    private void CreateChangeLogEntry(IModelFactory dataContext, RestUri projectUrl, string changeLogKey, string changeLogParameter)
    {
      //Create changelog entry if the changelogkey is not empty or null
      using (var changeLog = dataContext.CreateBuildEventedChangeLog(projectUrl))
      {
        if (changeLog != null)
        {
          if (!string.IsNullOrWhiteSpace(changeLogKey))
          {
            changeLog.CreateChangeLogKeyedEntry(changeLogKey, changeLogParameter);
          }
        }
      }
    }

    /// <summary>
    /// The event obtained from the factory is disposed right after the collection is published.
    /// </summary>
    private void FireEventCollection(IEventCollection eventCollection)
    {
      using (var evt = this.eventFactory.GetEvent())
      {
        evt.Publish(eventCollection);
      }
    }

    /// <summary>
    /// Undo-enabled contexts are keyed by the project id; both kinds receive the shared event
    /// collection and the calling user's name.
    /// </summary>
    private IDataContext CreateDataContext(string userName, IEventCollection eventCollection, RestUri projectUrl, bool withUndo)
    {
      IDataContext dataContext;
      if (withUndo)
      {
        dataContext = this.dataContextFactory.CreateWithUndo(new BaseSystem.Data.EntityKeyString(projectUrl.ProjectId), eventCollection);
      }
      else
      {
        dataContext = this.dataContextFactory.CreateWithoutUndo(eventCollection);
      }

      dataContext.UserName = userName;

      return dataContext;
    }
  }
}
