/*
 * Base for channel parameters: a settable selected value and a string array of values.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Universal.Collections;

  public interface IParameterChannelBase :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    string Value { get; set; }
    string[] Values { get; }
  }
}
