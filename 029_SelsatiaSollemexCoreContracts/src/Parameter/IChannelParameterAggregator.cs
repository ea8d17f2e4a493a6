/*
 * Yields the channels that a channel parameter refers to within the given parameter host.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System.Collections.Generic;

  public interface IChannelParameterAggregator
  {
    IEnumerable<IChannelModel> GetChannels(
      IParameterHostBaseModel parameterHostModel,
      IParameterChannelModel parameterChannelModel);
  }
}
