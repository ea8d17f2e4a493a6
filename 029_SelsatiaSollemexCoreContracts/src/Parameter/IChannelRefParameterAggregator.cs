/*
 * Yields the channel references that a channel-reference parameter selects within the given
 * parameter host.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System.Collections.Generic;

  public interface IChannelRefParameterAggregator
  {
    IEnumerable<Components.IChannelRefModel> GetChannelRefs(
      IParameterHostBaseModel parameterHostModel,
      IParameterChannelRefModel genericParameterChannelRefModel);
  }
}
