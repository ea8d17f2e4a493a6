/*
 * Keys of a datapoint view filter. Each filter is a dictionary from these keys to strings, the
 * shape that the filter factory, filter service and datapoint view parameter share.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.ComponentModel;
  using Selsatia.Sollemex.Universal.Converter;

  [TypeConverter(typeof(DefaultEnumTypeConverter<ParameterDatapointviewFilterValue>))]
  public enum ParameterDatapointviewFilterValue
  {
    DatapointUrn,
    ChannelUrn,
    FunctionUrn,
    DatapointName,
    DatapointIndex
  }
}
