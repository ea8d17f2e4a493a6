/*
 * Selects datapoint views from the given functions using filter dictionaries, the same shape that
 * IParameterDatapointviewFilterFactory.Parse produces. Filters come as a params array, so one
 * filter can be passed directly.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  public interface IParameterDatapointviewFilterService
  {
    /// <summary>
    /// Liefert zu den angegebenen Filtern alle passenden Datenpunktsichten.
    /// </summary>
    IEnumerable<IDatapointviewModel> ReceiveMatchingDatapointviews(
      IEnumerable<IFunctionModel> functionModels,
      params IDictionary<ParameterDatapointviewFilterValue, string>[] filters);
  }
}
