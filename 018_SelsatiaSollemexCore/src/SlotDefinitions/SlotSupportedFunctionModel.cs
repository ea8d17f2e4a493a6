/*
 * Holds a slot's supported function: identifiers, channel type, assignment type, datapoints and
 * channel parameters. Every setter is internal, so values are assigned inside this assembly and
 * read elsewhere through the interface.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    public class SlotSupportedFunctionModel : ISlotSupportedFunctionModel
    {
        public string FunctionId { get; internal set; }

        public string FunctionUrn { get; internal set; }

        public string ChannelTypeUrn { get; internal set; }

        public DataAssignmentType AssignmentType { get; internal set; }

        public IEnumerable<ISlotFunctionDatapointModel> Datapoints { get; internal set; }

        public IEnumerable<ISlotChannelParameterModel> ChannelParameter { get; internal set; }
    }
}
