/*
 * Lets callers pass a plain string URL; UriKind.RelativeOrAbsolute accepts both relative paths and
 * absolute URIs before the call is delegated to the RestUri overload.
 */
namespace Selsatia.Service.Configuration.Service.DataModel
{
  using System;

  using Selsatia.BaseSystem.Url;
  using Selsatia.Service.Configuration.DataModel;

  public static class DataModelServiceExtensions
  {
    public static IDataModel Get(this IDataModelService service, string url)
    {
      return service.Get(new RestUri(url, UriKind.RelativeOrAbsolute));
    }
  }
}
