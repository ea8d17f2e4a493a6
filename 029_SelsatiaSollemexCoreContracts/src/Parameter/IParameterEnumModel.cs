/*
 * An enumeration parameter with a read-only current value and a string array of values.
 */
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  public interface IParameterEnumModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    /// <summary>
    /// Receive the parameter value.
    /// </summary>
    string Value { get; }

    string[] Values { get; }
  }
}
