/*
 * A group parameter whose Expanded state can be set.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Universal.Collections;

  public interface IParameterGroupModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    bool Expanded { get; set; }
  }
}
