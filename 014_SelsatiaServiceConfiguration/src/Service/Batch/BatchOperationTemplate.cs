namespace Selsatia.Service.Configuration.Service.Batch
{
  using Selsatia.BaseSystem.Data.Queryable;
  using Selsatia.BaseSystem.Url;
  using Selsatia.Service.Configuration.Data.DataContext;
  using Selsatia.Service.Configuration.Event.Args;
  using Selsatia.Service.Configuration.Event.Args.Builder;
  using Selsatia.Service.Configuration.EntityContainer;

  /// <summary>
  /// Base class for batch operations. It checks that the entry addresses a single entity before
  /// Process runs.
  /// </summary>
  public abstract class BatchOperationTemplate
  {
    /// <summary>
    /// Executes the specified batch entry on the specified data context without storing the events.
    /// </summary>
    /// <param name="entry">Feed entry containing batch operation information.</param>
    /// <param name="dataContext">Data context to be used.</param>
    public void Execute(IEntry entry, IDataContext dataContext)
    {
      ThrowExceptionWhenIsNotEntityAddressed(entry.Batch.Url);
      Process(entry, dataContext, null);
    }

    /// <summary>
    /// Executes the specified batch entry on the specified data context and stores the events in the specified event collection.
    /// </summary>
    /// <param name="entry">Feed entry containing batch operation information.</param>
    /// <param name="dataContext">Data context to be used.</param>
    /// <param name="eventCollection">Event collection to add created events to.</param>
    public void Execute(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
    {
      ThrowExceptionWhenIsNotEntityAddressed(entry.Batch.Url);
      Process(entry, dataContext, eventCollection);
    }

    /// <summary>
    /// Both event helpers need a non-null eventCollection. Entity.Version must have a value, since
    /// Value is read directly.
    /// </summary>
    protected void AddInsertEvent(RestUri url, BaseSystem.Data.IEntity entity, IEventCollection eventCollection)
    {
      var resourceChangedEventArgs = new EntityChangedEventArgsBuilder()
      .WithAction(new BaseSystem.Data.EntityKeyString(url.UriPart), url, ChangeAction.Create)
      .WithChangedTime(entity.LastModified)
      .WithEtag(entity.Version.Value)
      .Build();

      eventCollection.Add(resourceChangedEventArgs);
    }

    protected void AddUpdateEvent(RestUri url, BaseSystem.Data.IEntity entity, IEventCollection eventCollection)
    {
      var resourceChangedEventArgs = new EntityChangedEventArgsBuilder()
      .WithAction(new BaseSystem.Data.EntityKeyString(url.UriPart), url, ChangeAction.Update)
      .WithChangedTime(entity.LastModified)
      .WithEtag(entity.Version.Value)
      .Build();

      eventCollection.Add(resourceChangedEventArgs);
    }

    /// <summary>
    /// Executes the specified batch entry on the specified data context.
    /// </summary>
    /// <param name="entry">Feed entry containing batch operation information.</param>
    /// <param name="dataContext">Data context to be used.</param>
    /// <param name="eventCollection">Event collection to add created events to. If <c>null</c> collection will be discarted.</param>
    public abstract void Process(IEntry entry, IDataContext dataContext, IEventCollection eventCollection);
    
    /// <summary>
    /// An entity URL is recognized by a '$' after the last '/'. For ".../items/$12" this holds,
    /// while ".../items" has no '$' (index -1) and is rejected.
    /// </summary>
    private static void ThrowExceptionWhenIsNotEntityAddressed(RestUri url)
    {
      var urlString = url.OriginalString;
      if (!(urlString.LastIndexOf('$') > urlString.LastIndexOf('/')))
      {
        throw new BatchOperationException(url, "Url must address an entity!");
      }
    }
  }
}
