/*
 * Describes one function a slot channel supports: a function id, function and channel type URNs,
 * the assignment type, the mapped datapoints and the channel parameters.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotSupportedFunctionModel
   {
      string FunctionId { get; }
      string FunctionUrn { get; }
      string ChannelTypeUrn { get; }
      DataAssignmentType AssignmentType { get; }
      IEnumerable<ISlotFunctionDatapointModel> Datapoints { get; }
		IEnumerable<ISlotChannelParameterModel> ChannelParameter { get; }
	}
}
