/*
 * Raw slot and parameter-set data types read from a package, each implementing its matching raw
 * interface, with setters open only inside the assembly. A slots definition names a parameter set
 * and lists slots and merged slots. Both kinds of slot hold slot channels, and a merged slot also
 * lists the ids of the slots it contains. A slot channel can name one function to create and
 * several it supports, and these carry datapoint name pairs and channel parameter values.
 * RawParameterSetAttribute holds one conditional set of value, bounds, unit and hint.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawContainedSlot : IRawContainedSlot
    {
        public string Id { get; internal set; }
    }

    public class RawMergedSlot : IRawMergedSlot
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public string ParameterKey { get; internal set; }
        public string ParameterValueDefault { get; internal set; }
        public string Group { get; internal set; }
        public string GroupName { get; internal set; }
        public string SortId { get; internal set; }
        /// <summary>
        /// Merged slots differ from plain slots only by a default parameter value and this list of
        /// contained slot ids.
        /// </summary>
        public IEnumerable<IRawContainedSlot> ContainedSlots { get; internal set; }
        public IEnumerable<IRawSlotChannel> SlotChannels { get; internal set; }
    }

    public class RawParameterSetAttribute : IRawParameterSetAttribute
    {
        public IEnumerable<string> DependencyConditions { get; internal set; }
        public string Value { get; internal set; }
        /// <summary>
        /// Min and Max are kept as unparsed strings, so they can hold any text.
        /// </summary>
        public string Min { get; internal set; }
        public string Max { get; internal set; }
        public string Unit { get; internal set; }
        /// <summary>
        /// Nullable, so an attribute can leave the hint unset rather than forcing a value.
        /// </summary>
        public Universal.Types.ObvobexHintEnum? ObvobexHint { get; internal set; }
    }

    public class RawSlot : IRawSlot
    {
        public IEnumerable<IRawSlotChannel> SlotChannels { get; internal set; }
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public string ParameterKey { get; internal set; }
        public string Group { get; internal set; }
        public string GroupName { get; internal set; }
        public string SortId { get; internal set; }
    }

    public class RawSlotChannelParameter : IRawSlotChannelParameter
    {
        public string Set { get; internal set; }
        public string Id { get; internal set; }
        public string Value { get; internal set; }
    }

    /// <summary>
    /// Inherits every supported-function field and adds OverChannelId, so a create function can be
    /// used wherever a supported function is expected.
    /// </summary>
    public class RawSlotCreateFunction : RawSlotSupportedFunction, IRawSlotCreateFunction
    {
        public string OverChannelId { get; internal set; }
    }

    public class RawSlotFunctionDatapoint : IRawSlotFunctionDatapoint
    {
        public string SourceName { get; internal set; }
        public string TargetName { get; internal set; }
    }

    public class RawSlotSupportedFunction : IRawSlotSupportedFunction
    {
        public string FunctionId { get; internal set; }

        public string FunctionUrn { get; internal set; }

        public string ChannelTypeUrn { get; internal set; }

        public Core.Contracts.Channel.DataAssignmentType? AssignmentType { get; internal set; }

        public IEnumerable<IRawSlotFunctionDatapoint> Datapoints { get; internal set; }
        public IEnumerable<IRawSlotChannelParameter> ChannelParameter { get; internal set; }
    }

    public class RawSlotChannel : IRawSlotChannel
    {
        public string Id { get; internal set; }
        public string ParameterValueName { get; internal set; }
        /// <summary>
        /// Nullable, so there are three states: true, false, or not given.
        /// </summary>
        public bool? Default { get; internal set; }
        public IRawSlotCreateFunction CreateFunction { get; internal set; }
        public IEnumerable<IRawSlotSupportedFunction> SupportedFunctions { get; internal set; }
    }

    public class RawSlotsDefinitions: IRawSlotsDefinitions
    {
        public string ParameterSetName { get; internal set; }
        public string SlotsName { get; internal set; }
        public IEnumerable<IRawSlot> Slots { get; internal set; }
        public IEnumerable<IRawMergedSlot> MergedSlots { get; internal set; }
    }
}
