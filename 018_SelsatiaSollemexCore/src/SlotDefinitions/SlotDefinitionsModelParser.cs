/*
 * Converts slot definition XML to and from an in-memory model tree, and merges Enabled flags from
 * fresh XML into an existing model. Parse walks down from the root through slots and merged slots,
 * their channels, each channel's create function and supported functions, and those functions'
 * datapoints and channel parameters. Each level is a pair: an iterator over direct child elements,
 * and a single-element parser whose null result is skipped. Serialize mirrors that tree with
 * matching Serialize* pairs. Both directions share the XmlElement and XmlAttribute name constants
 * and one TypeConverter for the assignment type. Missing attributes become empty strings and
 * missing child lists become empty arrays.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.SlotDefinitions;

/// <summary>
/// Holds no instance state; the two static fields below are shared by every instance, so Parse,
/// Serialize and Update need no particular call order.
/// </summary>
public class SlotDefinitionsModelParser : ISlotDefinitionsModelParser
{
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(SlotDefinitionsModelParser));

    /// <summary>
    /// Looked up once for DataAssignmentType and used both to read the assignmentType attribute
    /// with ConvertFromString and to write it with ConvertToString, so reading and writing use one
    /// text form.
    /// </summary>
    private static readonly TypeConverter AssignmentTypeConverter = TypeDescriptor.GetConverter(typeof(DataAssignmentType));

    /// <summary>
    /// Builds a new SlotDefinitionsModel and never returns null. The two header attributes default
    /// to empty strings. The slots and mergedSlots children are parsed eagerly into arrays, or
    /// become empty arrays when the element is absent. Only direct children are looked up, and the
    /// root element's own name is not checked.
    /// </summary>
    public ISlotDefinitionsModel Parse(XElement slotDefinitionsXml)
    {
        var result = new SlotDefinitionsModel
        {
            ParameterSetName = slotDefinitionsXml.Attribute(XmlAttribute.ParameterSet)?.Value ?? string.Empty,
            SlotsName = slotDefinitionsXml.Attribute(XmlAttribute.SlotsName)?.Value ?? string.Empty,
            Slots = slotDefinitionsXml.Element(XmlElement.Slots)?.Let(ParseSlots)?.ToArray() ?? Array.Empty<ISlotModel>(),
            MergedSlots = slotDefinitionsXml.Element(XmlElement.MergedSlots)?.Let(ParseMergedSlots)?.ToArray() ?? Array.Empty<IMergedSlotModel>()
        };
        return result;
    }

    /// <summary>
    /// Writes the root with both header attributes and always emits the slots and mergedSlots
    /// containers, even when they are empty. The header values must be non-null because XAttribute
    /// rejects a null value. Entries that fail the per-level checks further down are dropped, so
    /// Serialize followed by Parse need not give back every item of the model.
    /// </summary>
    public XElement Serialize(ISlotDefinitionsModel slotDefinitionsModel) =>
        new XElement(XmlElement.SlotsDefinitions,
                     new XAttribute(XmlAttribute.ParameterSet, slotDefinitionsModel.ParameterSetName),
                     new XAttribute(XmlAttribute.SlotsName, slotDefinitionsModel.SlotsName),
                     new XElement(XmlElement.Slots, SerializeSlots(slotDefinitionsModel.Slots.ToArray())),
                     new XElement(XmlElement.MergedSlots, SerializeMergedSlots(slotDefinitionsModel.MergedSlots.ToArray())));

    #region Update helper methods

    /// <summary>
    /// Parses the XML, then either installs the parsed model on the host when it has none yet, or
    /// keeps the host's existing model and copies only Enabled flags onto it. Slots present only in
    /// the XML are not added. Slots missing from the XML keep their current flag.
    /// </summary>
    public void Update(ISlotHostModel slotHostModel, XElement slotDefinitionsXml)
    {
        var updatedDefinitions = Parse(slotDefinitionsXml);

        if (updatedDefinitions != null)
        {
            var currentDefinitions = slotHostModel.SlotDefinitions;

            if (currentDefinitions != null)
            {
                // Existing slot objects are modified in place rather than replaced, so any
                // reference already held to them sees the new Enabled value.
                UpdateDefinitionsModel(currentDefinitions, updatedDefinitions);
            }
            else
            {
                slotHostModel.SlotDefinitions = updatedDefinitions;
            }
        }
    }

    /// <summary>
    /// For each slot and merged slot of updateModel, finds the first entry in updateContentModel
    /// with an equal Id and copies its Enabled value; name, group, channels and the rest are not
    /// touched. Slots and merged slots are matched only within their own list, so a slot Id never
    /// matches a merged slot. Each lookup scans the whole content list, so the cost grows with the
    /// product of both list sizes.
    /// </summary>
    private void UpdateDefinitionsModel(ISlotDefinitionsModel updateModel, ISlotDefinitionsModel updateContentModel)
    {
        foreach (var updateSlotModel in updateModel.Slots)
        {
            // A content entry with a null Id never matches, and among duplicate Ids the first in
            // document order wins. Parse stores a missing id attribute as an empty string, so an
            // existing slot with an empty Id matches the first content slot that lacked an id.
            var updateSlotContent = updateContentModel.Slots.FirstOrDefault(content => content.Id?.Equals(updateSlotModel.Id) ?? false);

            if (updateSlotContent != null)
            {
                updateSlotModel.Enabled = updateSlotContent.Enabled;
            }
            else
            {
                // An unmatched slot keeps its current Enabled value; the miss is only logged at
                // debug level.
                Log.Debug($"Unable to find matching update item for persistence model '{updateSlotModel.Id}'.");
            }
        }

        // Same matching and copy rule as above, applied to merged slots against the merged slots
        // parsed from the XML.
        foreach (var updateSlotModel in updateModel.MergedSlots)
        {
            var updateSlotContent = updateContentModel.MergedSlots.FirstOrDefault(content => content.Id?.Equals(updateSlotModel.Id) ?? false);

            if (updateSlotContent != null)
            {
                updateSlotModel.Enabled = updateSlotContent.Enabled;
            }
            else
            {
                Log.Debug($"Unable to find matching update item for persistence model '{updateSlotModel.Id}'.");
            }
        }
    }

    #endregion Update helper methods

    #region Parse methods

    /// <summary>
    /// Lazily yields one model per direct slot child in document order, skipping any null result;
    /// the caller's ToArray runs it once.
    /// </summary>
    private IEnumerable<ISlotModel> ParseSlots(XElement slotsElement)
    {
        foreach (var slotElement in slotsElement.Elements(XmlElement.Slot))
        {
            if (ParseSlot(slotElement) is { } slotModel)
            {
                yield return slotModel;
            }
        }
    }

    /// <summary>
    /// Every slot element becomes a model, and all string attributes default to empty. Enabled is
    /// true only when the attribute parses as boolean true. bool.TryParse ignores case and
    /// surrounding whitespace, so "True" and " true " give true. A missing attribute, "1" or "yes"
    /// give false.
    /// </summary>
    private ISlotModel? ParseSlot(XElement slotElement)
    {
        var resultModel = new SlotModel
        {
            Id = slotElement.Attribute(XmlAttribute.Id)?.Value ?? string.Empty,
            ParameterKey = slotElement.Attribute(XmlAttribute.ParameterKey)?.Value ?? string.Empty,
            Name = slotElement.Attribute(XmlAttribute.SlotName)?.Value ?? string.Empty,
            Enabled = bool.TryParse(slotElement.Attribute(XmlAttribute.Enabled)?.Value, out var enabled) && enabled,
            Group = slotElement.Attribute(XmlAttribute.Group)?.Value ?? string.Empty,
            GroupName = slotElement.Attribute(XmlAttribute.GroupName)?.Value ?? string.Empty,
            SortId = slotElement.Attribute(XmlAttribute.SortId)?.Value ?? string.Empty,
            SlotChannels = slotElement.Element(XmlElement.Channels)?.Let(ParseSlotChannels) ?? Array.Empty<ISlotChannelModel>(),
        };
        return resultModel;
    }

    /// <summary>
    /// Shared by slots and merged slots; yields one model per direct channel child, skipping null
    /// results.
    /// </summary>
    private IEnumerable<ISlotChannelModel> ParseSlotChannels(XElement slotChannelsElement)
    {
        foreach (var slotChannelElement in slotChannelsElement.Elements(XmlElement.Channel))
        {
            if (ParseSlotChannel(slotChannelElement) is { } slotChannelModel)
            {
                yield return slotChannelModel;
            }
        }
    }

    /// <summary>
    /// Every channel element becomes a model. Default is false unless the attribute parses as true.
    /// A missing attribute is replaced by "false" before parsing, and an unparsable value also ends
    /// as false. CreateFunction stays null when the createFunction element is absent or fails the
    /// identity check in ParseSlotCreateFunction.
    /// </summary>
    private ISlotChannelModel? ParseSlotChannel(XElement slotChannelElement)
    {
        var resultModel = new SlotChannelModel
        {
            Id = slotChannelElement.Attribute(XmlAttribute.Id)?.Value ?? string.Empty,
            ParameterValueName = slotChannelElement.Attribute(XmlAttribute.ParameterValueName)?.Value ?? string.Empty,
            Default = bool.TryParse(slotChannelElement.Attribute(XmlAttribute.Default)?.Value ?? "false", out var defaultValue) ? defaultValue : false,
            CreateFunction = slotChannelElement.Element(XmlElement.CreateFunction)?.Let(ParseSlotCreateFunction),
            SupportedFunctions = slotChannelElement.Element(XmlElement.SupportedFunctions)?.Let(ParseSlotSupportedFunctions) ?? Array.Empty<ISlotSupportedFunctionModel>()
        };

        return resultModel;
    }

    /// <summary>
    /// Returns null unless the element identifies a function: either functionId is non-blank, or
    /// functionUrn and channelTypeUrn are both non-blank. For example, functionUrn set with
    /// channelTypeUrn and functionId missing gives null, while functionId alone is enough.
    /// Datapoints and channel parameters are parsed into arrays before that check and are discarded
    /// along with a rejected element.
    /// </summary>
    private ISlotCreateFunctionModel? ParseSlotCreateFunction(XElement slotFunctionElement)
    {
        // Any converter result that is not a DataAssignmentType is replaced by NotAssigned.
        var assignmentType = AssignmentTypeConverter.ConvertFromString(slotFunctionElement.Attribute(XmlAttribute.AssignmentType)?.Value) is DataAssignmentType result
            ? result
            : DataAssignmentType.NotAssigned;

        var datapoints = slotFunctionElement.Element(XmlElement.Datapoints)?.Let(ParseFunctionDatapoints)?.ToArray() ?? Array.Empty<ISlotFunctionDatapointModel>();
        var channelParameter = slotFunctionElement.Element(XmlElement.ChannelParameters)?.Let(ParseChannelParameters)?.ToArray() ?? Array.Empty<ISlotChannelParameterModel>();

        var functionId = slotFunctionElement.Attribute(XmlAttribute.FunctionId)?.Value;
        var functionUrn = slotFunctionElement.Attribute(XmlAttribute.FunctionUrn)?.Value;
        var channelTypeUrn = slotFunctionElement.Attribute(XmlAttribute.ChannelTypeUrn)?.Value;
        // overChannelId is read only for create functions; ParseSlotSupportedFunction has no such
        // attribute.
        var overChannelId = slotFunctionElement.Attribute(XmlAttribute.OverChannelId)?.Value;

        // Blank means null, empty or whitespace only, so functionId=" " counts as missing.
        if (!string.IsNullOrWhiteSpace(functionId) || (!string.IsNullOrWhiteSpace(functionUrn) && !string.IsNullOrWhiteSpace(channelTypeUrn)))
        {
            var resultModel = new SlotCreateFunctionModel
            {
                FunctionId = functionId,
                FunctionUrn = functionUrn,
                ChannelTypeUrn = channelTypeUrn,
                AssignmentType = assignmentType,
                OverChannelId = overChannelId,
                Datapoints = datapoints,
                ChannelParameter = channelParameter
            };
            return resultModel;
        }

        return null;
    }

    /// <summary>
    /// Yields supported functions in document order, leaving out each element that
    /// ParseSlotSupportedFunction rejects, so the list can shrink without any log entry.
    /// </summary>
    private IEnumerable<ISlotSupportedFunctionModel> ParseSlotSupportedFunctions(XElement slotFunctionsElement)
    {
        foreach (var slotFunctionElement in slotFunctionsElement.Elements(XmlElement.SupportedFunction))
        {
            if (ParseSlotSupportedFunction(slotFunctionElement) is { } slotFunctionModel)
            {
                yield return slotFunctionModel;
            }
        }
    }

    /// <summary>
    /// Same identity rule and defaults as ParseSlotCreateFunction, but builds a
    /// SlotSupportedFunctionModel without overChannelId. A change to the identity rule has to be
    /// made here, in ParseSlotCreateFunction and in both matching serializers, or round trips will
    /// drop or keep entries unevenly.
    /// </summary>
    private ISlotSupportedFunctionModel? ParseSlotSupportedFunction(XElement slotFunctionElement)
    {
        var assignmentType = AssignmentTypeConverter.ConvertFromString(slotFunctionElement.Attribute(XmlAttribute.AssignmentType)?.Value) is
            DataAssignmentType result
                ? result
                : DataAssignmentType.NotAssigned;

        var datapoints = slotFunctionElement.Element(XmlElement.Datapoints)?.Let(ParseFunctionDatapoints)?.ToArray()
                      ?? Array.Empty<ISlotFunctionDatapointModel>();
        var channelParameter = slotFunctionElement.Element(XmlElement.ChannelParameters)?.Let(ParseChannelParameters)?.ToArray()
                            ?? Array.Empty<ISlotChannelParameterModel>();

        var functionId = slotFunctionElement.Attribute(XmlAttribute.FunctionId)?.Value;
        var functionUrn = slotFunctionElement.Attribute(XmlAttribute.FunctionUrn)?.Value;
        var channelTypeUrn = slotFunctionElement.Attribute(XmlAttribute.ChannelTypeUrn)?.Value;

        if (!string.IsNullOrWhiteSpace(functionId) || (!string.IsNullOrWhiteSpace(functionUrn) && !string.IsNullOrWhiteSpace(channelTypeUrn)))
        {
            var resultModel = new SlotSupportedFunctionModel
            {
                FunctionId = functionId,
                FunctionUrn = functionUrn,
                ChannelTypeUrn = channelTypeUrn,
                AssignmentType = assignmentType,
                Datapoints = datapoints,
                ChannelParameter = channelParameter
            };
            return resultModel;
        }

        return null;
    }

    /// <summary>
    /// Yields one datapoint model per direct datapoint child; ParseFunctionDatapoint always returns
    /// a model, so nothing is skipped here.
    /// </summary>
    private IEnumerable<ISlotFunctionDatapointModel> ParseFunctionDatapoints(XElement slotDatapointsElement)
    {
        foreach (var datapointElement in slotDatapointsElement.Elements(XmlElement.Datapoint))
        {
            if (ParseFunctionDatapoint(datapointElement) is { } slotDatapointModel)
            {
                yield return slotDatapointModel;
            }
        }
    }

    /// <summary>
    /// A missing sourceName or targetName becomes an empty string and the datapoint is kept.
    /// SerializeFunctionDatapoint later drops any datapoint with a blank name, so such an entry
    /// disappears after one save and reload.
    /// </summary>
    private ISlotFunctionDatapointModel? ParseFunctionDatapoint(XElement slotDatapointElement)
    {
        var datapointModel = new SlotFunctionDatapointModel
        {
            SourceName = slotDatapointElement.Attribute(XmlAttribute.SourceName)?.Value ?? string.Empty,
            TargetName = slotDatapointElement.Attribute(XmlAttribute.TargetName)?.Value ?? string.Empty
        };
        return datapointModel;
    }

    /// <summary>
    /// Yields one model per direct channelParameter child; none are skipped because
    /// ParseChannelParameter always returns a model.
    /// </summary>
    private IEnumerable<ISlotChannelParameterModel> ParseChannelParameters(XElement slotChannelParametersElement)
    {
        foreach (var channelParameterElement in slotChannelParametersElement.Elements(XmlElement.ChannelParameter))
        {
            if (ParseChannelParameter(channelParameterElement) is { } slotChannelParameterModel)
            {
                yield return slotChannelParameterModel;
            }
        }
    }

    /// <summary>
    /// All three attributes default to empty strings. A parameter with no id survives parsing but
    /// is left out by SerializeChannelParameter.
    /// </summary>
    private ISlotChannelParameterModel? ParseChannelParameter(XElement slotChannelParameterElement)
    {
        var channelParameterModel = new SlotChannelParameterModel
        {
            Set = slotChannelParameterElement.Attribute(XmlAttribute.Set)?.Value ?? string.Empty,
            Id = slotChannelParameterElement.Attribute(XmlAttribute.Id)?.Value ?? string.Empty,
            Value = slotChannelParameterElement.Attribute(XmlAttribute.Value)?.Value ?? string.Empty
        };
        return channelParameterModel;
    }

    /// <summary>
    /// Yields merged slots in document order; ParseMergedSlot always returns a model, so none are
    /// skipped.
    /// </summary>
    private IEnumerable<IMergedSlotModel> ParseMergedSlots(XElement mergedSlotsElement)
    {
        foreach (var mergedSlotElement in mergedSlotsElement.Elements(XmlElement.MergedSlot))
        {
            if (ParseMergedSlot(mergedSlotElement) is { } mergedSlotModel)
            {
                yield return mergedSlotModel;
            }
        }
    }

    /// <summary>
    /// Same attribute defaults and Enabled rule as ParseSlot, plus parameterValueDefault and the
    /// contained slot references. Channels go through the same ParseSlotChannels as plain slots.
    /// </summary>
    private IMergedSlotModel? ParseMergedSlot(XElement mergedSlotElement)
    {
        var resultModel = new MergedSlotModel
        {
            Id = mergedSlotElement.Attribute(XmlAttribute.Id)?.Value ?? string.Empty,
            ParameterKey = mergedSlotElement.Attribute(XmlAttribute.ParameterKey)?.Value ?? string.Empty,
            ParameterValueDefault = mergedSlotElement.Attribute(XmlAttribute.ParameterValueDefault)?.Value ?? string.Empty,
            Name = mergedSlotElement.Attribute(XmlAttribute.SlotName)?.Value ?? string.Empty,
            Enabled = bool.TryParse(mergedSlotElement.Attribute(XmlAttribute.Enabled)?.Value, out var enabled) && enabled,
            Group = mergedSlotElement.Attribute(XmlAttribute.Group)?.Value ?? string.Empty,
            GroupName = mergedSlotElement.Attribute(XmlAttribute.GroupName)?.Value ?? string.Empty,
            SortId = mergedSlotElement.Attribute(XmlAttribute.SortId)?.Value ?? string.Empty,
            SlotChannels = mergedSlotElement.Element(XmlElement.Channels)?.Let(ParseSlotChannels) ?? Array.Empty<ISlotChannelModel>(),
            ContainedSlots = mergedSlotElement.Element(XmlElement.ContainedSlots)?.Let(ParseContainedSlots) ?? Array.Empty<IContainedSlotModel>()
        };

        return resultModel;
    }

    /// <summary>
    /// Yields a model for each direct slot child of the containsSlots element that carries an id
    /// attribute.
    /// </summary>
    private IEnumerable<IContainedSlotModel> ParseContainedSlots(XElement containedSlotsElement)
    {
        foreach (var containedSlotElement in containedSlotsElement.Elements(XmlElement.ContainedSlot))
        {
            if (ParseContainedSlot(containedSlotElement) is { } containedSlotModel)
            {
                yield return containedSlotModel;
            }
        }
    }

    /// <summary>
    /// Only an absent id attribute rejects the element; an id that is present but empty gives a
    /// model with an empty Id. The id is taken as is, with no check that a slot with that Id exists
    /// in the slots list.
    /// </summary>
    private IContainedSlotModel? ParseContainedSlot(XElement containedSlotElement)
    {
        if (containedSlotElement.Attribute(XmlAttribute.Id)?.Value is { } containedSlotId)
        {
            var containedSlotModel = new ContainedSlotModel
            {
                Id = containedSlotId
            };
            return containedSlotModel;
        }
        return null;
    }

    #endregion Parse methods

    #region Serialize methods

    /// <summary>
    /// Emits one element per slot with no filtering, unlike the function, datapoint and parameter
    /// serializers. The XElement constructor that receives this sequence enumerates it right away.
    /// </summary>
    private IEnumerable<XElement> SerializeSlots(params ISlotModel[] slotModels)
    {
        foreach (var slotModel in slotModels)
        {
            yield return SerializeSlot(slotModel);
        }
    }

    /// <summary>
    /// Id, ParameterKey and Name are always written and must be non-null, since XAttribute throws
    /// on a null value. Enabled is written with the invariant culture as "True" or "False", which
    /// bool.TryParse in ParseSlot reads back.
    /// </summary>
    private XElement SerializeSlot(ISlotModel slotModel)
    {
        var resultElement = new XElement(XmlElement.Slot,
                                         new XAttribute(XmlAttribute.Id, slotModel.Id),
                                         new XAttribute(XmlAttribute.ParameterKey, slotModel.ParameterKey),
                                         new XAttribute(XmlAttribute.SlotName, slotModel.Name),
                                         new XAttribute(XmlAttribute.Enabled, slotModel.Enabled.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                         new XElement(XmlElement.Channels, SerializeSlotChannels(slotModel.SlotChannels.ToArray())));

        // group, groupName and sortId are written only when non-blank. Parse turns a missing
        // attribute into an empty string, so a whitespace-only value such as " " comes back as "".
        if (!string.IsNullOrWhiteSpace(slotModel.Group))
        {
            resultElement.Add(new XAttribute(XmlAttribute.Group, slotModel.Group));
        }

        if (!string.IsNullOrWhiteSpace(slotModel.GroupName))
        {
            resultElement.Add(new XAttribute(XmlAttribute.GroupName, slotModel.GroupName));
        }

        if (!string.IsNullOrWhiteSpace(slotModel.SortId))
        {
            resultElement.Add(new XAttribute(XmlAttribute.SortId, slotModel.SortId));
        }

        return resultElement;
    }

    /// <summary>
    /// Shared by slots and merged slots; every channel becomes an element, with no filtering.
    /// </summary>
    private IEnumerable<XElement> SerializeSlotChannels(params ISlotChannelModel[] slotChannelModels)
    {
        foreach (var slotChannelModel in slotChannelModels)
        {
            yield return SerializeSlotChannel(slotChannelModel);
        }
    }

    /// <summary>
    /// Writes id, parameterValueName and the supportedFunctions container, then appends
    /// createFunction, so supportedFunctions comes first in the output. ParseSlotChannel looks
    /// children up by name, so their order does not matter when reading.
    /// </summary>
    private XElement SerializeSlotChannel(ISlotChannelModel slotChannel)
    {
        var slotChannelModel = new XElement(XmlElement.Channel,
                                            new XAttribute(XmlAttribute.Id, slotChannel.Id),
                                            new XAttribute(XmlAttribute.ParameterValueName, slotChannel.ParameterValueName),
                                            new XElement(XmlElement.SupportedFunctions, SerializeSlotSupportedFunctions(slotChannel.SupportedFunctions.ToArray())));

        // A create function that fails the identity check in SerializeSlotCreateFunction is left
        // out without notice, so the channel reloads with a null CreateFunction.
        if (slotChannel.CreateFunction is { } slotCreateFunction && SerializeSlotCreateFunction(slotCreateFunction) is { } slotCreateFunctionElement)
        {
            slotChannelModel.Add(slotCreateFunctionElement);
        }

        // default is written only when true, and the bool becomes "true" through XAttribute's
        // conversion; a missing attribute already parses as false.
        if (slotChannel.Default)
        {
            slotChannelModel.Add(new XAttribute(XmlAttribute.Default, slotChannel.Default));
        }

        return slotChannelModel;
    }

    /// <summary>
    /// Applies the same identity rule as ParseSlotCreateFunction and returns null when it fails. A
    /// null FunctionId, FunctionUrn or ChannelTypeUrn is written as an empty attribute, which a
    /// later parse reads back as an empty string rather than null.
    /// </summary>
    private XElement? SerializeSlotCreateFunction(ISlotCreateFunctionModel slotFunctionModel)
    {
        if (!string.IsNullOrWhiteSpace(slotFunctionModel.FunctionId) || (!string.IsNullOrWhiteSpace(slotFunctionModel.FunctionUrn) && !string.IsNullOrWhiteSpace(slotFunctionModel.ChannelTypeUrn)))
        {
            // When the converter gives null, the variable stays null; the XElement constructor
            // ignores null content, so no assignmentType attribute appears.
            var assignmentType = AssignmentTypeConverter.ConvertToString(slotFunctionModel.AssignmentType) is { } value
                ? new XAttribute(XmlAttribute.AssignmentType, value)
                : null;

            var slotFunctionElement = new XElement(XmlElement.CreateFunction,
                                                   new XAttribute(XmlAttribute.FunctionId, slotFunctionModel.FunctionId ?? string.Empty),
                                                   new XAttribute(XmlAttribute.FunctionUrn, slotFunctionModel.FunctionUrn ?? string.Empty),
                                                   new XAttribute(XmlAttribute.ChannelTypeUrn, slotFunctionModel.ChannelTypeUrn ?? string.Empty),
                                                   assignmentType,
                                                   new XElement(XmlElement.Datapoints, SerializeFunctionDatapoints(slotFunctionModel.Datapoints.ToArray())),
                                                   new XElement(XmlElement.ChannelParameters,
                                                                SerializeChannelParameters(slotFunctionModel.ChannelParameter?.ToArray() ??
                                                                                           Array.Empty<ISlotChannelParameterModel>())));

            // overChannelId is added last and only when non-blank, so a blank value reloads as
            // null because the attribute is absent.
            if (slotFunctionModel.OverChannelId is { } overChannelId && !string.IsNullOrWhiteSpace(overChannelId))
            {
                slotFunctionElement.Add(new XAttribute(XmlAttribute.OverChannelId, overChannelId));
            }

            return slotFunctionElement;
        }

        return null;
    }

    /// <summary>
    /// Leaves out each supported function that fails the identity rule, so saving can shrink the
    /// list.
    /// </summary>
    private IEnumerable<XElement> SerializeSlotSupportedFunctions(params ISlotSupportedFunctionModel[] slotFunctionModels)
    {
        foreach (var slotFunctionModel in slotFunctionModels)
        {
            if (SerializeSlotSupportedFunction(slotFunctionModel) is { } slotFunctionElement)
            {
                yield return slotFunctionElement;
            }
        }
    }

    /// <summary>
    /// Same rule and attribute layout as SerializeSlotCreateFunction, without overChannelId.
    /// </summary>
    private XElement? SerializeSlotSupportedFunction(ISlotSupportedFunctionModel slotFunctionModel)
    {
        if (!string.IsNullOrWhiteSpace(slotFunctionModel.FunctionId) || (!string.IsNullOrWhiteSpace(slotFunctionModel.FunctionUrn) && !string.IsNullOrWhiteSpace(slotFunctionModel.ChannelTypeUrn)))
        {
            var assignmentType = AssignmentTypeConverter.ConvertToString(slotFunctionModel.AssignmentType) is { } assignmentTypeValue
                ? new XAttribute(XmlAttribute.AssignmentType, assignmentTypeValue)
                : null;

            var slotFunctionElement = new XElement(XmlElement.SupportedFunction,
                                                   new XAttribute(XmlAttribute.FunctionId, slotFunctionModel.FunctionId ?? string.Empty),
                                                   new XAttribute(XmlAttribute.FunctionUrn, slotFunctionModel.FunctionUrn ?? string.Empty),
                                                   new XAttribute(XmlAttribute.ChannelTypeUrn, slotFunctionModel.ChannelTypeUrn ?? string.Empty),
                                                   assignmentType,
                                                   new XElement(XmlElement.Datapoints,
                                                                SerializeFunctionDatapoints(slotFunctionModel.Datapoints.ToArray())),
                                                   new XElement(XmlElement.ChannelParameters,
                                                                SerializeChannelParameters(slotFunctionModel.ChannelParameter?.ToArray() ??
                                                                                           Array.Empty<ISlotChannelParameterModel>()))
                                                  );
            return slotFunctionElement;
        }

        return null;
    }

    /// <summary>
    /// Skips datapoints for which SerializeFunctionDatapoint returns null.
    /// </summary>
    private IEnumerable<XElement> SerializeFunctionDatapoints(params ISlotFunctionDatapointModel[] slotDatapointModels)
    {
        foreach (var slotDatapointModel in slotDatapointModels)
        {
            if (SerializeFunctionDatapoint(slotDatapointModel) is { } slotDatapointElement)
            {
                yield return slotDatapointElement;
            }
        }
    }

    /// <summary>
    /// Writes a datapoint only when both names are non-blank; for example, SourceName "A" with
    /// TargetName "" is dropped.
    /// </summary>
    private XElement? SerializeFunctionDatapoint(ISlotFunctionDatapointModel slotDatapointModel)
    {
        if (!string.IsNullOrWhiteSpace(slotDatapointModel.SourceName) && !string.IsNullOrWhiteSpace(slotDatapointModel.TargetName))
        {
            var slotDatapointElement = new XElement(XmlElement.Datapoint,
                                                    new XAttribute(XmlAttribute.SourceName, slotDatapointModel.SourceName),
                                                    new XAttribute(XmlAttribute.TargetName, slotDatapointModel.TargetName));
            return slotDatapointElement;
        }

        return null;
    }

    /// <summary>
    /// Skips channel parameters that SerializeChannelParameter rejects.
    /// </summary>
    private IEnumerable<XElement> SerializeChannelParameters(params ISlotChannelParameterModel[] slotChannelParameterModels)
    {
        foreach (var slotChannelParameterModel in slotChannelParameterModels)
        {
            if (SerializeChannelParameter(slotChannelParameterModel) is { } slotChannelParameterElement)
            {
                yield return slotChannelParameterElement;
            }
        }
    }

    /// <summary>
    /// Requires a non-blank Id. A null Set or Value is written as an empty string, matching what
    /// ParseChannelParameter produces for a missing attribute.
    /// </summary>
    private XElement? SerializeChannelParameter(ISlotChannelParameterModel slotChannelParameterModel)
    {
        if (!string.IsNullOrWhiteSpace(slotChannelParameterModel.Id))
        {
            var slotChannelParameterElement = new XElement(XmlElement.ChannelParameter,
                                                           new XAttribute(XmlAttribute.Set, slotChannelParameterModel.Set ?? string.Empty),
                                                           new XAttribute(XmlAttribute.Id, slotChannelParameterModel.Id),
                                                           new XAttribute(XmlAttribute.Value, slotChannelParameterModel.Value ?? string.Empty));
            return slotChannelParameterElement;
        }

        return null;
    }

    /// <summary>
    /// Emits one element per merged slot with no filtering.
    /// </summary>
    private IEnumerable<XElement> SerializeMergedSlots(params IMergedSlotModel[] mergedSlotModels)
    {
        foreach (var mergedSlotModel in mergedSlotModels)
        {
            yield return SerializeMergedSlot(mergedSlotModel);
        }
    }

    /// <summary>
    /// Same layout and optional attributes as SerializeSlot, plus parameterValueDefault, which is
    /// always written and must be non-null, and the containsSlots list.
    /// </summary>
    private XElement SerializeMergedSlot(IMergedSlotModel mergedSlotModel)
    {
        var resultElement = new XElement(XmlElement.MergedSlot,
                                         new XAttribute(XmlAttribute.Id, mergedSlotModel.Id),
                                         new XAttribute(XmlAttribute.ParameterKey, mergedSlotModel.ParameterKey),
                                         new XAttribute(XmlAttribute.ParameterValueDefault, mergedSlotModel.ParameterValueDefault),
                                         new XAttribute(XmlAttribute.SlotName, mergedSlotModel.Name),
                                         new XAttribute(XmlAttribute.Enabled, mergedSlotModel.Enabled.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                                         new XElement(XmlElement.Channels, SerializeSlotChannels(mergedSlotModel.SlotChannels.ToArray())),
                                         new XElement(XmlElement.ContainedSlots, SerializeContainedSlots(mergedSlotModel.ContainedSlots.ToArray())));

        if (!string.IsNullOrWhiteSpace(mergedSlotModel.Group))
        {
            resultElement.Add(new XAttribute(XmlAttribute.Group, mergedSlotModel.Group));
        }

        if (!string.IsNullOrWhiteSpace(mergedSlotModel.GroupName))
        {
            resultElement.Add(new XAttribute(XmlAttribute.GroupName, mergedSlotModel.GroupName));
        }

        if (!string.IsNullOrWhiteSpace(mergedSlotModel.SortId))
        {
            resultElement.Add(new XAttribute(XmlAttribute.SortId, mergedSlotModel.SortId));
        }

        return resultElement;
    }

    /// <summary>
    /// One slot element per contained slot, with no filtering.
    /// </summary>
    private IEnumerable<XElement> SerializeContainedSlots(params IContainedSlotModel[] containedSlotModels)
    {
        foreach (var containedSlotModel in containedSlotModels)
        {
            yield return SerializeContainsSlot(containedSlotModel);
        }
    }

    /// <summary>
    /// Writes only the id; a null Id would make the XAttribute constructor throw, and
    /// ParseContainedSlot never produces one.
    /// </summary>
    private XElement SerializeContainsSlot(IContainedSlotModel containedSlotModel)
    {
        var resultElement = new XElement(XmlElement.ContainedSlot, new XAttribute(XmlAttribute.Id, containedSlotModel.Id));
        return resultElement;
    }

    #endregion Serialize methods

    #region Xml constants

    /// <summary>
    /// Attribute names used by both Parse and Serialize, so renaming one changes what both read and
    /// write, and documents written with the old name no longer load that value. id and name are
    /// used by several element kinds.
    /// </summary>
    private struct XmlAttribute
    {
        public const string SlotsName = "slotsName";
        public const string ParameterSet = "parameterSetName";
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
        public const string Enabled = "enabled";
        public const string OverChannelId = "overChannelId";
        public const string Set = "set";
        public const string Value = "value";
    }

    /// <summary>
    /// Element names shared by parsing and serialization.
    /// </summary>
    private struct XmlElement
    {
        public const string SlotsDefinitions = "slotsDefinitions";
        public const string Slots = "slots";
        public const string Slot = "slot";
        public const string Channels = "channels";
        public const string Channel = "channel";
        public const string SupportedFunctions = "supportedFunctions";
        public const string SupportedFunction = "supportedFunction";
        public const string CreateFunction = "createFunction";
        public const string Datapoints = "datapoints";
        public const string Datapoint = "datapoint";
        public const string MergedSlots = "mergedSlots";
        public const string MergedSlot = "mergedSlot";
        /// <summary>
        /// The contained slot element has the same name as a top-level slot. The two never collide
        /// because each is looked up only among the direct children of its own container.
        /// </summary>
        public const string ContainedSlots = "containsSlots";
        public const string ContainedSlot = "slot";
        public const string ChannelParameters = "channelParameters";
        public const string ChannelParameter = "channelParameter";
    }

    #endregion Xml constants
}
