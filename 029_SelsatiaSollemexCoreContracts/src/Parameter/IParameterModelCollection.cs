/*
 * An observable collection of parameter models whose change events can be deferred. It adds lookup
 * by id and a bulk value update from other items, with the same shape as
 * IGenericParameterModelBaseList.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using ConfigurationServiceClient.Contracts.DeferredEventing;
  using System.Collections.Generic;

  public interface IParameterModelCollection :
    IDeferredEventingObservableCollection<IParameterModel>,
    ConfigurationServiceClient.Contracts.INotifyChangedEventDeferred
  {
    IParameterModel this[string id] { get; }

    void UpdateValues(
      IEnumerable<IParameterModel> itemsWithNewContent);
  }
}
