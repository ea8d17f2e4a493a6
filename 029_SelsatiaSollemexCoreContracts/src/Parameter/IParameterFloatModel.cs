/*
 * A floating-point parameter with a settable double value, resolution, unit, decimal digit count
 * and minimum and maximum.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Universal.Collections;

  public interface IParameterFloatModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    double Value { get; set; }
    double Resolution { get; }
    string Unit { get; }
    int DecimalDigits { get; }
    double Min { get; }
    double Max { get; }
  }
}
