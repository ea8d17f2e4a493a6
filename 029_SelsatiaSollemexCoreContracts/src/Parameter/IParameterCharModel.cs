/*
 * A parameter holding a single settable char value, with change notification and weak event
 * listening.
 */
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  public interface IParameterCharModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    /// <summary>
    /// Receive the parameter value.
    /// </summary>
    char Value { get; set; }
  }
}
