/*
 * A parameter that exposes its value as a read-only string, with change notification and weak
 * event listening.
 */
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  public interface IParameterJsonArrayModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    /// <summary>
    /// Receive the parameter value.
    /// </summary>
    string Value { get; }
  }
}
