/*
 * Wraps another data model service and falls back to a built-in data model, created once in the
 * constructor, when the wrapped service returns null and the URL either matches the built-in model
 * or is an empty string. A non-null result from the wrapped service is returned unchanged, and
 * removal is forwarded to it as is.
 */
namespace Selsatia.Service.Configuration.Service.DataModel
{
  using Selsatia.BaseSystem.Url;
  using Selsatia.Service.Configuration.DataModel;

  public class BuiltInDataModelServiceProxy : IDataModelService
  {
    private readonly IDataModelService decoratedService;

    private readonly IDataModel builtInDataModel;

    public BuiltInDataModelServiceProxy(IDataModelFactory dataModelFactory, IDataModelService decoratedService)
    {
      this.decoratedService = decoratedService;
      builtInDataModel = dataModelFactory.CreateBuiltIn();
    }

    public IDataModel Get(RestUri url)
    {
      var dataModel = this.decoratedService.Get(url);
      if (dataModel == null)
      {

        if (this.builtInDataModel.Match(url.ToString()) || url.ToString().Length == 0)
        {
          dataModel = builtInDataModel;
        }
      }

      return dataModel;
    }

    public void Remove(string projectId)
    {
      this.decoratedService.Remove(projectId);
    }
  }
}
