/*
 * Turns a host element's "slotsDefinitions" child into a tree of raw slot models: slots with their
 * channels, each channel's optional created function and its supported functions, those functions'
 * datapoints and channel parameters, plus merged slots that list contained slot ids and carry
 * their own channels. Parse finds the definitions element and hands it to ParseSlotsDefinitions,
 * which walks down through pairs of methods: a lazy iterator that enumerates one kind of child
 * element, and a builder that copies attributes into a model. Every collection is materialised
 * with ToArray while its parent model is built, so a missing container element gives an empty
 * array rather than null. The class keeps no per-call state; its only shared member is the static
 * assignment-type converter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    /// <summary>
    /// Based on XML-Schema version "5.0"
    /// 
    /// <para>
    /// Parses the "slotsDefinitions"-element of a Function Catalog.<br/>
    /// This parser takes care of parsing all <see cref="RawDefinitionSlotsParser_V1"/> specific properties and sub-elements. 
    /// </para>
    /// </summary>
    public class RawDefinitionSlotsParser_V1 : RawParserBase, IRawDefinitionSlotsParser
    {
        /// <summary>
        /// Obtained once per type and shared by every instance; both function builders use it to
        /// turn the "assignmentType" attribute text into a DataAssignmentType.
        /// </summary>
        private static readonly TypeConverter AssignmentTypeConverter = TypeDescriptor.GetConverter(typeof(DataAssignmentType));

        #region XML tags and attributes

        /// <summary>
        /// Attribute names as they appear in the XML; SlotName maps to the plain "name" attribute,
        /// which both slots and merged slots read.
        /// </summary>
        private struct XmlAttribute
        {
            public const string SlotsName = "slotsName";
            public const string ParameterSetName = "parameterSetName";
            public const string Id = "id";
            public const string SlotName = "name";
            public const string Group = "group";
            public const string GroupName = "groupName";
            public const string ParameterKey = "parameterKey";
            public const string ParameterValueName = "parameterValueName";
            public const string ParameterValueDefault = "parameterValueDefault";
            public const string Default = "default";
            public const string FunctionId = "functionId";
            public const string FunctionUrn = "functionUrn";
            public const string ChannelTypeUrn = "channelTypeUrn";
            public const string AssignmentType = "assignmentType";
            public const string SourceName = "sourceName";
            public const string TargetName = "targetName";
            public const string SortId = "sortId";
            public const string OverChannelId = "overChannelId";
            public const string Set = "set";
            public const string Value = "value";
        }

        /// <summary>
        /// Element names matched by the parser; "slot" is matched both under "slots" and under
        /// "containsSlots", with different models built for each.
        /// </summary>
        private struct XmlElement
        {
            public const string SlotsDefinitions = "slotsDefinitions";
            public const string Slots = "slots";
            public const string Slot = "slot";
            public const string MergedSlots = "mergedSlots";
            public const string MergedSlot = "mergedSlot";
            public const string ContainsSlots = "containsSlots";
            public const string Channels = "channels";
            public const string Channel = "channel";
            public const string SupportedFunctions = "supportedFunctions";
            public const string SupportedFunction = "supportedFunction";
            public const string CreateFunction = "createFunction";
            public const string Datapoints = "datapoints";
            public const string Datapoint = "datapoint";
            public const string ChannelParameters = "channelParameters";
            public const string ChannelParameter = "channelParameter";
        }

        #endregion

        /// <summary>
        /// Reports true only when the host has a "slotsDefinitions" child that itself holds at
        /// least one "slots" child.
        /// </summary>
        public bool CanParse(XElement slotDefinitionsHostXml)
        {
            var slotsDefinitionsXml = slotDefinitionsHostXml.Element(XmlElement.SlotsDefinitions);
            var slotsXml = slotsDefinitionsXml?.Elements(XmlElement.Slots);
            // A missing "slotsDefinitions" element makes the null-conditional chain produce null,
            // and comparing with true turns that into false.
            return slotsXml?.Any() == true;
        }

        /// <summary>
        /// Unlike CanParse, this does not require a "slots" child: a definitions element without
        /// slots still yields a model with empty arrays, and only a missing "slotsDefinitions"
        /// element gives null.
        /// </summary>
        public IRawSlotsDefinitions Parse(XElement slotDefinitionsHostXml)
        {
            var slotsDefinitionsXml = slotDefinitionsHostXml.Element(XmlElement.SlotsDefinitions);
            return slotsDefinitionsXml != null
                ? ParseSlotsDefinitions(slotsDefinitionsXml)
                : null;
        }

        /// <summary>
        /// Reads only the first "slots" and the first "mergedSlots" child, so later siblings of the
        /// same name are ignored; either may be absent, in which case its array is empty.
        /// </summary>
        public IRawSlotsDefinitions ParseSlotsDefinitions(XElement slotDefinitionsXml)
        {
            return new RawSlotsDefinitions()
            {
                SlotsName = ReceiveStringAttribute(slotDefinitionsXml, XmlAttribute.SlotsName),
                ParameterSetName = ReceiveStringAttribute(slotDefinitionsXml, XmlAttribute.ParameterSetName),
                Slots = ParseSlots(slotDefinitionsXml.Element(XmlElement.Slots)).ToArray(),
                MergedSlots = ParseMergedSlots(slotDefinitionsXml.Element(XmlElement.MergedSlots)).ToArray(),
            };
        }

        #region parse slots and their sub-elements

        /// <summary>
        /// Lazy iterator over "slot" children; the empty-array fallback lets a null container be
        /// passed straight in, and nothing is parsed until the caller enumerates, which
        /// ParseSlotsDefinitions forces with ToArray.
        /// </summary>
        private IEnumerable<IRawSlot> ParseSlots(XElement slotsXml)
        {
            var slotsElements = slotsXml?.Elements(XmlElement.Slot) ?? new XElement[] { };
            foreach (var slotElement in slotsElements)
            {
                yield return ParseSlot(slotElement);
            }
        }

        /// <summary>
        /// Copies the slot's attributes as strings, including SortId, which is not converted to a
        /// number here; the channels come from the first "channels" child only.
        /// </summary>
        private IRawSlot ParseSlot(XElement slotXml)
        {
            return new RawSlot()
            {
                Id = ReceiveStringAttribute(slotXml, XmlAttribute.Id),
                Name = ReceiveStringAttribute(slotXml, XmlAttribute.SlotName),
                Group = ReceiveStringAttribute(slotXml, XmlAttribute.Group),
                GroupName = ReceiveStringAttribute(slotXml, XmlAttribute.GroupName),
                ParameterKey = ReceiveStringAttribute(slotXml, XmlAttribute.ParameterKey),
                SortId = ReceiveStringAttribute(slotXml, XmlAttribute.SortId),
                SlotChannels = ParseChannels(slotXml.Element(XmlElement.Channels)).ToArray(),
            };
        }

        /// <summary>
        /// Shared by ParseSlot and ParseMergedSlot, so plain and merged slots produce the same
        /// channel models.
        /// </summary>
        private IEnumerable<IRawSlotChannel> ParseChannels(XElement channelsXml)
        {
            var channelsElements = channelsXml?.Elements(XmlElement.Channel) ?? new XElement[] { };
            foreach (var channelElement in channelsElements)
            {
                yield return ParseChannel(channelElement);
            }
        }

        /// <summary>
        /// Builds the channel in two steps: attributes first, then the optional created function
        /// and the supported-function list.
        /// </summary>
        private IRawSlotChannel ParseChannel(XElement channelXml)
        {
            var channel = new RawSlotChannel()
            {
                Id = ReceiveStringAttribute(channelXml, XmlAttribute.Id),
                ParameterValueName = ReceiveStringAttribute(channelXml, XmlAttribute.ParameterValueName),
                Default = ReceiveBoolAttribute(channelXml, XmlAttribute.Default),
            };

            // A channel without a "createFunction" element keeps CreateFunction null, unlike its
            // collections, which become empty arrays.
            var createFunctionXml = channelXml.Element(XmlElement.CreateFunction);
            channel.CreateFunction = createFunctionXml != null
                ? ParseCreatedFunction(createFunctionXml)
                : null;

            channel.SupportedFunctions = ParseSupportedFunctions(channelXml.Element(XmlElement.SupportedFunctions)).ToArray();

            return channel;
        }

        /// <summary>
        /// Mirrors ParseSupportedFunction but additionally reads "overChannelId"; datapoints and
        /// channel parameters come from the first matching container child.
        /// </summary>
        private IRawSlotCreateFunction ParseCreatedFunction(XElement functionXml)
        {
            // The converter's result is cast with as, so a result that is not a DataAssignmentType
            // leaves AssignmentType null instead of raising an invalid-cast error.
            return new RawSlotCreateFunction()
            {
                FunctionId = ReceiveStringAttribute(functionXml, XmlAttribute.FunctionId),
                FunctionUrn = ReceiveStringAttribute(functionXml, XmlAttribute.FunctionUrn),
                ChannelTypeUrn = ReceiveStringAttribute(functionXml, XmlAttribute.ChannelTypeUrn),
                AssignmentType = AssignmentTypeConverter.ConvertFromString(ReceiveStringAttribute(functionXml, XmlAttribute.AssignmentType)) as DataAssignmentType?,
                OverChannelId = ReceiveStringAttribute(functionXml, XmlAttribute.OverChannelId),
                Datapoints = ParseDatapoints(functionXml.Element(XmlElement.Datapoints)).ToArray(),
                ChannelParameter = ParseChannelParameters(functionXml.Element(XmlElement.ChannelParameters)).ToArray()
            };
        }

        /// <summary>
        /// Lazy iterator over "supportedFunction" children, empty when the container element is
        /// missing.
        /// </summary>
        private IEnumerable<IRawSlotSupportedFunction> ParseSupportedFunctions(XElement functionsXml)
        {
            var functionsElements = functionsXml?.Elements(XmlElement.SupportedFunction) ?? new XElement[] { };
            foreach (var functionsElement in functionsElements)
            {
                yield return ParseSupportedFunction(functionsElement);
            }
        }

        /// <summary>
        /// Same attribute set as a created function minus "overChannelId", with the assignment type
        /// converted the same way.
        /// </summary>
        private IRawSlotSupportedFunction ParseSupportedFunction(XElement functionXml)
        {
            return new RawSlotSupportedFunction()
            {
                FunctionId = ReceiveStringAttribute(functionXml, XmlAttribute.FunctionId),
                FunctionUrn = ReceiveStringAttribute(functionXml, XmlAttribute.FunctionUrn),
                ChannelTypeUrn = ReceiveStringAttribute(functionXml, XmlAttribute.ChannelTypeUrn),
                AssignmentType = AssignmentTypeConverter.ConvertFromString(ReceiveStringAttribute(functionXml, XmlAttribute.AssignmentType)) as DataAssignmentType?,
                Datapoints = ParseDatapoints(functionXml.Element(XmlElement.Datapoints)).ToArray(),
                ChannelParameter = ParseChannelParameters(functionXml.Element(XmlElement.ChannelParameters)).ToArray()
            };
        }

        /// <summary>
        /// Called from both function builders; each "datapoint" child becomes one source-to-target
        /// name pair.
        /// </summary>
        private IEnumerable<IRawSlotFunctionDatapoint> ParseDatapoints(XElement datapointsXml)
        {
            var datapointElements = datapointsXml?.Elements(XmlElement.Datapoint) ?? new XElement[] { };
            foreach (var datapointElement in datapointElements)
            {
                yield return ParseDatapoint(datapointElement);
            }
        }

        /// <summary>
        /// Only the two name attributes are kept; any other content of the element is not read.
        /// </summary>
        private IRawSlotFunctionDatapoint ParseDatapoint(XElement datapointXml)
        {
            return new RawSlotFunctionDatapoint()
            {
                SourceName = ReceiveStringAttribute(datapointXml, XmlAttribute.SourceName),
                TargetName = ReceiveStringAttribute(datapointXml, XmlAttribute.TargetName),
            };
        }

        /// <summary>
        /// Reads "channelParameter" children of the given container; each result carries its set,
        /// id and value as raw strings.
        /// </summary>
        private IEnumerable<IRawSlotChannelParameter> ParseChannelParameters(XElement channelParametersXml)
        {
            var channelParameterElements = channelParametersXml?.Elements(XmlElement.ChannelParameter) ?? new XElement[] { };
            foreach (var channelParameterElement in channelParameterElements)
            {
                yield return ParseChannelParameter(channelParameterElement);
            }
        }

        private IRawSlotChannelParameter ParseChannelParameter(XElement channelParameterXml)
        {
            return new RawSlotChannelParameter()
            {
                Set = ReceiveStringAttribute(channelParameterXml, XmlAttribute.Set),
                Id = ReceiveStringAttribute(channelParameterXml, XmlAttribute.Id),
                Value = ReceiveStringAttribute(channelParameterXml, XmlAttribute.Value),
            };
        }

        #endregion

        #region parse merged slots and their sub-elements

        /// <summary>
        /// Lazy iterator over "mergedSlot" children of the first "mergedSlots" element.
        /// </summary>
        private IEnumerable<IRawMergedSlot> ParseMergedSlots(XElement mergedSlotsXml)
        {
            var mergedSlotsElements = mergedSlotsXml?.Elements(XmlElement.MergedSlot) ?? new XElement[] { };
            foreach (var mergedSlotsElement in mergedSlotsElements)
            {
                yield return ParseMergedSlot(mergedSlotsElement);
            }
        }

        /// <summary>
        /// A merged slot carries the same identity attributes as a plain slot plus
        /// "parameterValueDefault", and holds both the ids of the slots listed under its
        /// "containsSlots" child and its own channels.
        /// </summary>
        private IRawMergedSlot ParseMergedSlot(XElement mergedSlotXml)
        {
            return new RawMergedSlot()
            {
                Id = ReceiveStringAttribute(mergedSlotXml, XmlAttribute.Id),
                Name = ReceiveStringAttribute(mergedSlotXml, XmlAttribute.SlotName),
                Group = ReceiveStringAttribute(mergedSlotXml, XmlAttribute.Group),
                GroupName = ReceiveStringAttribute(mergedSlotXml, XmlAttribute.GroupName),
                ParameterKey = ReceiveStringAttribute(mergedSlotXml, XmlAttribute.ParameterKey),
                ParameterValueDefault = ReceiveStringAttribute(mergedSlotXml, XmlAttribute.ParameterValueDefault),
                SortId = ReceiveStringAttribute(mergedSlotXml, XmlAttribute.SortId),
                ContainedSlots = ParseContainedSlots(mergedSlotXml.Element(XmlElement.ContainsSlots)).ToArray(),
                SlotChannels = ParseChannels(mergedSlotXml.Element(XmlElement.Channels)).ToArray()
            };
        }

        /// <summary>
        /// Reuses the "slot" element name, but only the id attribute is read here, so a contained
        /// slot has no name, group or channels of its own.
        /// </summary>
        private IEnumerable<IRawContainedSlot> ParseContainedSlots(XElement containedSlotsXml)
        {
            var containedSlotElements = containedSlotsXml?.Elements(XmlElement.Slot) ?? new XElement[] { };
            foreach (var containedSlotElement in containedSlotElements)
            {
                yield return ParseContainedSlot(containedSlotElement);
            }
        }

        private IRawContainedSlot ParseContainedSlot(XElement containedSlotXml)
        {
            return new RawContainedSlot()
            {
                Id = ReceiveStringAttribute(containedSlotXml, XmlAttribute.Id),
            };
        }

        #endregion
    }
}
