/*
 * Caches data models by project id in front of another data model service. A lookup with a project
 * id returns the cached model, or fetches one and stores it only when it is not null; URLs without
 * a project id always go to the wrapped service and are never cached.
 */
namespace Selsatia.Service.Configuration.Service.DataModel
{
  using System.Collections.Generic;

  using Selsatia.BaseSystem.Url;
  using Selsatia.Service.Configuration.DataModel;

  public class DataModelCacheDecorator : IDataModelCache, IDataModelService
  {
    private readonly IDataModelService decoratedService;

    private readonly IDictionary<string, IDataModel> cache = new Dictionary<string, IDataModel>();

    public DataModelCacheDecorator(IDataModelService decoratedService)
    {
      this.decoratedService = decoratedService;
    }

    /// <summary>
    /// Exposes the live dictionary, not a copy, so later changes to the cache show through it.
    /// </summary>
    public IEnumerable<KeyValuePair<string, IDataModel>> Cache
    {
      get { return cache; }
    }

    public IDataModel Get(RestUri url)
    {
      var projectId = url.ProjectId;
      if (!string.IsNullOrEmpty(projectId))
      {
        if (cache.ContainsKey(projectId))
        {
          return cache[projectId];
        }
      }

      var dataModel = decoratedService.Get(url);
      if (dataModel != null && !string.IsNullOrEmpty(projectId))
      {
        cache[projectId] = dataModel;
      }

      return dataModel;
    }

    /// <summary>
    /// Drops only the cached entry; the wrapped service's Remove is not called.
    /// </summary>
    public void Remove(string projectId)
    {
      if (cache.ContainsKey(projectId))
      {
        cache.Remove(projectId);
      }
    }

    /// <summary>
    /// Overwrites an existing entry for the same project id instead of throwing.
    /// </summary>
    public void Add(string projectId, IDataModel dataModel)
    {
      if (cache.ContainsKey(projectId))
      {
        cache[projectId] = dataModel;
      }
      else
      {
        cache.Add(projectId, dataModel);
      }
    }

    public void Clear()
    {
        this.cache.Clear();
    }
  }
}
