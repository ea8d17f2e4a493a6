/*
 * Builds a RawFunctionsModel from the root "functions" element of a catalog document: one model
 * per "function" element, each with its channel types, parameters and parameter sets. Parse loops
 * over the function elements, ParseFunction fills attributes and walks the "channelTypes" children
 * through ParseChannel, and both levels hand parameter and parameter-set elements to injected
 * sub-parsers, which decide through their own CanParse whether they accept the element. Functions
 * and channels flagged reserved are dropped unless the "HideInRelease" feature toggle is on;
 * dropped items come back as null and their callers filter them out. Enum-valued attributes go
 * through static type converters shared by all instances.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.FeatureToggles;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    /// <summary>
    /// Based on XML-Schema version "5.0"
    /// 
    /// <para>
    /// Parses the "functions"-element of a Function Catalog.
    /// This parser takes care of parsing all <see cref="RawFunctionsModel"/> specific properties and sub-elements. 
    /// </para>
    /// </summary>
    public class RawFunctionsParser_V1 : RawParserBase, IRawFunctionsParser
    {
        /// <summary>
        /// Fetched once per type; ReceiveDataAssignmentType and ReceiveFunctionContextType use them
        /// to turn attribute text into enum values.
        /// </summary>
        private static readonly TypeConverter DataAssignmentTypeConverter = TypeDescriptor.GetConverter(typeof(DataAssignmentType));
        private static readonly TypeConverter FunctionContextTypeConverter = TypeDescriptor.GetConverter(typeof(FunctionContextType));

        /// <summary>
        /// Sub-parsers fixed at construction and reused for both the function level and the channel
        /// level.
        /// </summary>
        private readonly IRawParameterSetParser parameterSetParser;
        private readonly IRawParameterParser parameterParser;

        /// <summary>
        /// Both indexes are keyed by int; key 1 picks the implementation used here, and the lookup
        /// happens once in the constructor rather than on every parse.
        /// </summary>
        public RawFunctionsParser_V1(
            Autofac.Features.Indexed.IIndex<int, IRawParameterSetParser> parameterSetParsers,
            Autofac.Features.Indexed.IIndex<int, IRawParameterParser> parameterParsers)
        {
            parameterSetParser = parameterSetParsers[1];
            parameterParser = parameterParsers[1];
        }

        #region XML tags and attributes

        /// <summary>
        /// Attribute names in the XML; some differ from the model properties they fill, e.g. Trade
        /// reads "defaultTrade" and SelectionType feeds a channel's DataAssignment.
        /// </summary>
        private struct XmlAttribute
        {
            public const string Urn = "urn";
            public const string Name = "name";
            public const string DefaultIcon = "defaultIcon";
            public const string Trade = "defaultTrade";
            public const string Reserved = "reserved";
            public const string SelectionType = "selectionType";
            public const string SelectionHeader = "selectionHeader";
            public const string UserRestricted = "userRestricted";
            public const string SupportsTimer = "supportsTimer";
            public const string Context = "context";
            public const string Id = "id";
            public const string SortIndex = "sortIndex";
            public const string Group = "group";
            public const string GroupName = "groupName";
        }

        /// <summary>
        /// FunctionParameters and FunctionParameterSets name the channel-level parameter elements;
        /// ParseChannel passes the same strings as literals.
        /// </summary>
        private struct XmlTag
        {
            public const string Functions = "functions";
            public const string Function = "function";

            public const string ChannelTypes = "channelTypes";
            public const string ChannelType = "channelType";
            public const string Parameters = "parameters";
            public const string ParameterSets = "parameterSets";
            public const string FunctionParameters = "functionParameters";
            public const string FunctionParameterSets = "functionParameterSets";

            public const string SupportedChannels = "supportedChannels";
            public const string SupportedChannel = "supportedChannel";
        }

        #endregion

        /// <summary>
        /// Searches descendants at any depth, whereas Parse reads only a "functions" element that
        /// is the document root, so a nested "functions" element passes this check but gives Parse
        /// no functions.
        /// </summary>
        public bool CanParse(XDocument document)
        {
            return document.Descendants(XmlTag.Functions).Any();
        }

        public RawFunctionsModel Parse(XDocument document)
        {
            // document.Element returns the root only when it is named "functions"; otherwise the
            // null-conditional chain falls back to an empty array and the model ends up with no
            // functions.
            var functions = document.Element(XmlTag.Functions)
                ?.Elements(XmlTag.Function).ToArray()
                ?? new XElement[0];

            IList<RawFunctionsModel.Function> functionModels = new List<RawFunctionsModel.Function>();

            foreach (var functionNode in functions)
            {
                var function = ParseFunction(functionNode);
                // ParseFunction returns null for reserved functions hidden by the toggle; those
                // are skipped rather than stored as null entries.
                if (function != null)
                {
                    functionModels.Add(function);
                }
            }

            return new RawFunctionsModel
            {
                Functions = functionModels
            };
        }

        #region receive referenced attributes

        /// <summary>
        /// Reads "selectionType", not an attribute named after the enum; a null attribute value
        /// returns null without calling the converter.
        /// </summary>
        private static DataAssignmentType? ReceiveDataAssignmentType(XElement element)
        {
            var value = ReceiveStringAttribute(element, XmlAttribute.SelectionType);
            return value != null
                ? (DataAssignmentType?)DataAssignmentTypeConverter.ConvertFrom(value)
                : null;
        }
        /// <summary>
        /// Same pattern for the "context" attribute, converted to FunctionContextType.
        /// </summary>
        private static FunctionContextType? ReceiveFunctionContextType(XElement element)
        {
            var value = ReceiveStringAttribute(element, XmlAttribute.Context);
            return value != null
                ? (FunctionContextType?)FunctionContextTypeConverter.ConvertFrom(value)
                : null;
        }

        #endregion

        /// <summary>
        /// Returns null when the function is filtered out; otherwise a built function whose
        /// Channels is always a list, empty when there is no "channelTypes" element.
        /// </summary>
        private RawFunctionsModel.Function ParseFunction(XElement element)
        {
            bool? reserved = ReceiveBoolAttribute(element, XmlAttribute.Reserved);
            // Example: reserved="true" with HideInRelease off drops the function; with the toggle
            // on, or with the flag reading false or null, it is kept, since only an exact true
            // matches.
            if (!FeatureToggle.Instance["HideInRelease"] && reserved == true)
            {
                return null;
            }

            var function = new RawFunctionsModel.Function
            {
                Urn = ReceiveStringAttribute(element, XmlAttribute.Urn),
                Name = ReceiveStringAttribute(element, XmlAttribute.Name),
                DefaultIcon = ReceiveStringAttribute(element, XmlAttribute.DefaultIcon),
                Trade = ReceiveStringAttribute(element, XmlAttribute.Trade),
                SupportsTimer = ReceiveBoolAttribute(element, XmlAttribute.SupportsTimer)
            };

            var channelTypes = element.Element(XmlTag.ChannelTypes);

            var channels = new List<RawFunctionsModel.Channel>();

            if (channelTypes != null)
            {
                foreach (var channelElement in channelTypes.Elements(XmlTag.ChannelType))
                {
                    var channel = ParseChannel(channelElement);
                    // Reserved channels are filtered by the same rule as functions, and the null
                    // they return is not added.
                    if (channel != null)
                    {
                        channels.Add(channel);
                    }
                }
            }

            function.Channels = channels;

            // parse "parameters"
            function.Parameters = ParseParameters(element);

            // parse "parameterSets"
            function.ParameterSets = ParseParameterSets(element);

            return function;
        }

        /// <summary>
        /// Defaults to the function-level "parameters" element, while ParseChannel passes
        /// "functionParameters"; when the element is missing or the parameter parser declines it,
        /// an empty list is returned instead.
        /// </summary>
        private IEnumerable<IRawParameterModelBase> ParseParameters(XElement functionElement, string parametersNode = XmlTag.Parameters)
        {
            var parametersElement = functionElement.Element(parametersNode);
            return parametersElement != null && parameterParser.CanParse(parametersElement)
                ? parameterParser.Parse(parametersElement)
                : new List<IRawParameterModelBase>();
        }

        /// <summary>
        /// Same fallback logic for parameter sets, using "parameterSets" at function level and
        /// "functionParameterSets" at channel level.
        /// </summary>
        private IEnumerable<IRawParameterSet> ParseParameterSets(XElement functionElement, string parameterSetsNode = XmlTag.ParameterSets)
        {
            var parameterSetsNameElement = functionElement.Element(parameterSetsNode);
            return parameterSetsNameElement != null && parameterSetParser.CanParse(parameterSetsNameElement)
                ? parameterSetParser.Parse(parameterSetsNameElement)
                : new List<IRawParameterSet>();
        }

        /// <summary>
        /// Applies the same reserved filter as ParseFunction, then maps attributes: "selectionType"
        /// becomes DataAssignment, "selectionHeader" becomes AssignmentHeader and "context" becomes
        /// Context, the enum values going through the static converters.
        /// </summary>
        private RawFunctionsModel.Channel ParseChannel(XElement element)
        {
            bool? reserved = ReceiveBoolAttribute(element, XmlAttribute.Reserved);
            if (!FeatureToggle.Instance["HideInRelease"] && reserved == true)
            {
                return null;
            }

            // SupportedChannels is materialised with ToArray, so the lazy ParseSupportedChannels
            // iterator runs while the channel is built.
            var channel = new RawFunctionsModel.Channel
            {
                Urn = ReceiveStringAttribute(element, XmlAttribute.Urn),
                DefaultIcon = ReceiveStringAttribute(element, XmlAttribute.DefaultIcon),
                Trade = ReceiveStringAttribute(element, XmlAttribute.Trade),
                Name = ReceiveStringAttribute(element, XmlAttribute.Name),
                Group = ReceiveStringAttribute(element, XmlAttribute.Group),
                GroupName = ReceiveStringAttribute(element, XmlAttribute.GroupName),
                DataAssignment = ReceiveDataAssignmentType(element),
                AssignmentHeader = ReceiveStringAttribute(element, XmlAttribute.SelectionHeader),
                UserRestricted = ReceiveBoolAttribute(element, XmlAttribute.UserRestricted),
                Context = ReceiveFunctionContextType(element),
                Id = ReceiveStringAttribute(element, XmlAttribute.Id),
                SortIndex = ReceiveStringAttribute(element, XmlAttribute.SortIndex),
                SupportedChannels = ParseSupportedChannels(element).ToArray(),
                FunctionParameters = ParseParameters(element, "functionParameters")?.ToArray(),
                FunctionParameterSets = ParseParameterSets(element, "functionParameterSets")?.ToArray()
            };

            return channel;
        }

        /// <summary>
        /// Lazy iterator yielding the "urn" of each "supportedChannel" under the first
        /// "supportedChannels" child; entries whose urn reads null are skipped, and a missing
        /// container yields an empty sequence.
        /// </summary>
        private IEnumerable<string> ParseSupportedChannels(XElement rootElement)
        {
            var supportedChannelsElement = rootElement.Element(XmlTag.SupportedChannels);
            if (supportedChannelsElement != null)
            {
                var supportedChannel = supportedChannelsElement.Elements(XmlTag.SupportedChannel);
                if (supportedChannel != null)
                {
                    foreach (var channel in supportedChannel)
                    {
                        var urn = ReceiveStringAttribute(channel, XmlAttribute.Urn);
                        if (urn != null)
                        {
                            yield return urn;
                        }
                    }
                }
            }
        }

    }
}
