/*
 * An observable list of generic parameters whose change events can be deferred. It adds lookup by
 * parameter id and a bulk update of values from other parameter items, with the same shape as
 * IParameterModelCollection.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using ConfigurationServiceClient.Contracts.DeferredEventing;
  using System.Collections.Generic;

  public interface IGenericParameterModelBaseList :
    IDeferredEventingObservableCollection<Contracts.Parameter.IGenericParameterModel>,
    ConfigurationServiceClient.Contracts.INotifyChangedEventDeferred
  {
    Contracts.Parameter.IGenericParameterModel this[string id] { get; }

    void UpdateValues(
    IEnumerable<IGenericParameterModel> itemsWithNewContent);
  }
}
