/*
 * An entity that hosts generic parameters. It combines entity, service object, naming, GDS and
 * change-notification contracts with a parameter list.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using ConfigurationServiceClient.Contracts;

  public interface IGenericParameterHostModel :
    IParameterHostBaseModel,
    IEntityModel,
    IServiceObject,
    System.ComponentModel.INotifyPropertyChanged,
    INamedEntity,
    IGdsObject
  {
    IGenericParameterModelBaseList Parameters { get; }
  }
}
