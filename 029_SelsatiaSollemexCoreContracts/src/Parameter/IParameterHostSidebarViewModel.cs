/*
 * Sidebar view model for a generic parameter host. It exposes a header name, a smart index and the
 * parameter view models, and holds child sidebar view models in an observable collection, so hosts
 * can nest.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System.Collections.Generic;
  using Universal.Collections;
  using Universal.Interfaces;

  public interface IParameterHostSidebarViewModel :
    IGenericSidebarViewModel<IGenericParameterHostModel>
  {
    string HeaderName { get; }

    ISmartIndex SmartIndex { get; }

    IEnumerable<IParameterViewModel> ParameterViewModels { get; }

    IObservableCollection<IParameterHostSidebarViewModel> ParameterHostChildren { get; }
  }
}
