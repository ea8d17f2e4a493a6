/*
 * Converts datapoint view filters between strings and dictionaries keyed by
 * ParameterDatapointviewFilterValue; both directions take params arrays.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Package;
  using System.Collections.Generic;

  public interface IParameterDatapointviewFilterFactory
  {
    IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>> Parse(
      params string[] values);

    IEnumerable<string> Serialize(
      params IDictionary<ParameterDatapointviewFilterValue, string>[] values);
  }
}
