namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Universal.Collections;

  /// <summary>
  /// Wird für das Erfassen eines bool Parameters verwendet
  /// </summary>
  public interface IParameterBoolModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    /// <summary>
    /// The bool value of the parameter.
    /// </summary>
    bool Value { get; set; }
  }
}
