/*
 * Raw function that a slot channel supports: function id and URN, channel type URN, an optional
 * data assignment type, data point name pairs and channel parameters.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawSlotSupportedFunction
    {
        string FunctionId { get; }
        string FunctionUrn { get; }
        string ChannelTypeUrn { get; }
        DataAssignmentType? AssignmentType { get; }

        IEnumerable<IRawSlotFunctionDatapoint> Datapoints { get; }

        IEnumerable<IRawSlotChannelParameter> ChannelParameter { get; }
    }
}
