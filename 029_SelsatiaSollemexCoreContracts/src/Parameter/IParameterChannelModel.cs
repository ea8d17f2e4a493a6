/*
 * A channel parameter that adds a ShowDerived flag and a settable restriction on which channels
 * may be chosen.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Package;
  using Universal.Collections;

  public interface IParameterChannelModel :
    IParameterChannelBase,
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    bool ShowDerived { get; }

    ParameterChannelSelectionType RestrictSelection { get; set; }
  }
}
