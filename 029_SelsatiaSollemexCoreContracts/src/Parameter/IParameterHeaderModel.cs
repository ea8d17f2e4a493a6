/*
 * A header parameter; Separator is a read-only flag.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Package;
  using Universal.Collections;

  public interface IParameterHeaderModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    bool Separator { get; }
  }
}
