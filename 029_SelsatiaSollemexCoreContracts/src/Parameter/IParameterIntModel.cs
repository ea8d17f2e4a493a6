/*
 * An integer parameter with a settable value, resolution, unit and minimum and maximum.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Universal.Collections;

  public interface IParameterIntModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    int Value { get; set; }
    int Resolution { get; }
    string Unit { get; }
    int Min { get; }
    int Max { get; }
  }
}
