/*
 * A datapoint view parameter with a string value and a settable sequence of filter dictionaries,
 * the shape the filter factory parses and serializes.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Package;
  using System.Collections.Generic;
  using Universal.Collections;

  public interface IParameterDatapointviewModel :
    IParameterModel,
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    string Value { get; set; }
    IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>> Values { get; set; }
  }
}
