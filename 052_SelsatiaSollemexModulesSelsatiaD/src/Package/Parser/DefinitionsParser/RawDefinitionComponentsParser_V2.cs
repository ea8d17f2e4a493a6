/*
 * Turns the "components" sections of a definitions package into raw component models. Each
 * component carries its subcomponents, channels, channel references, parameters, parameter sets,
 * restrictions and slot definitions. Parse walks each root, reads its systemType once and builds
 * one Component per "component" child. The private helpers here build the nested lists, while
 * parameters, parameter sets, data point templates and slots go to injected parsers that the
 * constructor picks by integer key. The sequences built here are lazy LINQ queries, so the XML is
 * read when the caller enumerates them and again on every further enumeration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    /// <summary>
    /// Every scalar field of the models comes from the ReceiveString, ReceiveInteger and
    /// ReceiveBool helpers inherited from RawParserBase, keyed by the attribute constants below.
    /// </summary>
    public class RawDefinitionComponentsParser_V2 : RawParserBase, IRawElementsParserBase<RawDefinitionsModel.Component> 
    {
        /// <summary>
        /// Attribute names are matched exactly by XName. Two constants differ from the XML text
        /// they read: DependencyType reads "dependencyElem" and SlotId reads "id".
        /// </summary>
        private struct XmlAttribute
        {
            public const string SystemType = "systemType";
            public const string Name = "name";
            public const string Urn = "urn";
            public const string BaseTypeUrn = "baseTypeUrn";
            public const string ReferenceUrn = "referenceUrn";
            public const string Standalone = "standalone";
            public const string DefaultIcon = "defaultIcon";
            public const string Count = "count";
            public const string Type = "type";
            public const string DependencyParameter = "dependencyParameter";
            public const string DependencyCondition = "dependencyCondition";
            public const string DependencyType = "dependencyElem";
            public const string Value = "value";
            public const string Attribute = "attribute";
            public const string Operator = "operator";
            public const string Max = "max";
            public const string ConfEstMilliSec = "confEstMilliSec";
            public const string FromTemplate = "fromTemplate";
            public const string FieldType = "fieldType";
            public const string SlotId = "id";
            
        }

        /// <summary>
        /// Root and Entry decide what CanParse accepts. The other names are optional containers,
        /// and a missing container yields an empty sequence rather than null.
        /// </summary>
        private struct XmlElement
        {
            public const string Root = "components";
            public const string Entry = "component";
            public const string SubComponents = "subComponents";
            public const string SubComponent = "subComponent";
            public const string Channels = "channels";
            public const string Channel = "channel";
            public const string Parameters = "parameters";
            public const string ParameterSets = "parameterSets";
            public const string ChannelReferences = "channelRefs";
            public const string ChannelReference = "channelRef";
            public const string Restrictions = "restrictions";
            public const string Restriction = "restriction";
            public const string Condition = "condition";
            public const string Dependency = "dependecy";
            public const string DataPoints = "dataPoints";
        }
        
        private readonly IRawComponentParameterParser parameterParser;
        private readonly IRawParameterSetParser parameterSetParser;
        private readonly IRawElementsParserBase<RawDefinitionsModel.ChannelDataPointTemplate> dataPointParser;
        private readonly IRawDefinitionSlotsParser slotsDefinitionsParser;
        
        /// <summary>
        /// Each converter is fetched once per parser instance. For an enum type, TypeDescriptor
        /// supplies an EnumConverter, which maps attribute text to an enum member by name.
        /// </summary>
        private readonly TypeConverter systemTypeEnumConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));
        private readonly TypeConverter subComponentTypeConverter = TypeDescriptor.GetConverter(typeof(SubComponentType));
        private readonly TypeConverter restrictionTypeConverter = TypeDescriptor.GetConverter(typeof(RestrictionType));
        private readonly TypeConverter restrictionDependencyConverter = TypeDescriptor.GetConverter(typeof(RestrictionDepedency));
        private readonly TypeConverter dependencyOperatorConverter = TypeDescriptor.GetConverter(typeof(DepedencyOperator));

        /// <summary>
        /// Each argument is an Autofac keyed index, and one implementation is taken from each by
        /// integer key. Key 1 is used for parameters, parameter sets and slots, and key 2 for data
        /// point templates, so switching to another registered variant means changing the key here.
        /// </summary>
        public RawDefinitionComponentsParser_V2(IIndex<int, IRawComponentParameterParser> parameterParsers, IIndex<int, IRawParameterSetParser> parameterSetParsers, IIndex<int, IRawElementsParserBase<RawDefinitionsModel.ChannelDataPointTemplate>> dataPointParsers, IIndex<int, IRawDefinitionSlotsParser> rawSlotDefinitionsParsers)
        {
            this.parameterParser = parameterParsers[1];
            this.parameterSetParser = parameterSetParsers[1];
            this.dataPointParser = dataPointParsers[2];
            this.slotsDefinitionsParser = rawSlotDefinitionsParsers[1];
        }

        /// <summary>
        /// Every given element must be a "components" root holding at least one "component" with a
        /// urn attribute, so a single failing root rejects the whole call. With no elements at all,
        /// All returns true.
        /// </summary>
        public bool CanParse(params XElement[] elements)
            => elements.All(element => element.Name.LocalName.Equals(XmlElement.Root) && element.Elements(XmlElement.Entry).Any(component => component.Attribute(XmlAttribute.Urn) != null));

        /// <summary>
        /// Flattens the components of all roots into one sequence. Nothing is parsed until the
        /// result is enumerated.
        /// </summary>
        public IEnumerable<RawDefinitionsModel.Component> Parse(params XElement[] elements)
            => elements
                .SelectMany(this.ParseComponents)
                .Where(value => value != null);

        private IEnumerable<RawDefinitionsModel.Component> ParseComponents(XElement element)
        {
            // The system type is read from the root, not from each component, so all components
            // under one root share it. Subcomponents do not carry it.
            var systemType = (SystemTypeEnum?)systemTypeEnumConverter.ConvertFrom(ReceiveStringAttribute(element, XmlAttribute.SystemType));

            // Every "component" child of this root is passed through ParseComponent with the
            // root's shared system type.
            return element.Elements(XmlElement.Entry).Select(subElement => ParseComponent(subElement, systemType)).Where(value => value != null);
        }

        /// <summary>
        /// Looks for a "parameterSets" child of the element it is given, which may be a component,
        /// subcomponent or channel. That child is delegated only when the parameter set parser
        /// accepts it; otherwise an empty list is returned, so the model never holds null here.
        /// </summary>
        private IEnumerable<IRawParameterSet> ParseParameterSets(XElement templateElement)
        {
            var parameterSetsElement = templateElement.Element(XmlElement.ParameterSets);
            if (parameterSetsElement != null && parameterSetParser.CanParse(parameterSetsElement))
            {
                return parameterSetParser.Parse(parameterSetsElement);
            }

            return new List<IRawParameterSet>();
        }

        /// <summary>
        /// Parameter sets and slot definitions receive the component element itself and find their
        /// own children. The other nested lists receive the specific container child, which may be
        /// null when the container is absent.
        /// </summary>
        private RawDefinitionsModel.Component ParseComponent(XElement element, SystemTypeEnum? systemType)
            => new RawDefinitionsModel.Component
            {
                Name = ReceiveStringAttribute(element, XmlAttribute.Name),
                Urn = ReceiveStringAttribute(element, XmlAttribute.Urn),
                BaseTypeUrn = ReceiveStringAttribute(element, XmlAttribute.BaseTypeUrn),
                Standalone = ReceiveBoolAttribute(element, XmlAttribute.Standalone),
                DefaultIcon = ReceiveIntegerAttribute(element, XmlAttribute.DefaultIcon),
                SystemType = systemType,
                SubComponents = ParseSubComponents(element?.Element(XmlElement.SubComponents)),
                Channels = ParseComponentChannels(element?.Element(XmlElement.Channels)),
                Parameter = ParseComponentParameters(element?.Element(XmlElement.Parameters)),
                ParameterSets = ParseParameterSets(element),
                ChannelRefs = ParseComponentChannelReferences(element?.Element(XmlElement.ChannelReferences)),
                Restrictions = ParseComponentRestrictions(element?.Element(XmlElement.Restrictions)),
                ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlAttribute.ConfEstMilliSec),
                SlotsDefinitions = slotsDefinitionsParser.Parse(element)
            };

        /// <summary>
        /// When the "subComponents" container is missing, element is null, so the ?. chain yields
        /// null and ?? substitutes an empty array.
        /// </summary>
        private IEnumerable<RawDefinitionsModel.SubComponent> ParseSubComponents(XElement element)
            => element?.Elements(XmlElement.SubComponent)
                .Select(ParseSubComponent)
                .Where(subComponent => subComponent != null) ?? Array.Empty<RawDefinitionsModel.SubComponent>();

        /// <summary>
        /// Unlike a component, a subcomponent has Type, Count and Max but no BaseTypeUrn,
        /// Standalone or SystemType. The type text is converted through the SubComponentType
        /// converter.
        /// </summary>
        private RawDefinitionsModel.SubComponent ParseSubComponent(XElement element)
            => new RawDefinitionsModel.SubComponent
            {
                Name = ReceiveStringAttribute(element, XmlAttribute.Name),
                Urn = ReceiveStringAttribute(element, XmlAttribute.Urn),
                Type = (SubComponentType?)subComponentTypeConverter.ConvertFromString(ReceiveStringAttribute(element, XmlAttribute.Type)),
                Count = ReceiveIntegerAttribute(element, XmlAttribute.Count),
                DefaultIcon = ReceiveIntegerAttribute(element, XmlAttribute.DefaultIcon),
                Max = ReceiveIntegerAttribute(element, XmlAttribute.Max),
                Channels = ParseComponentChannels(element?.Element(XmlElement.Channels)),
                Parameter = ParseComponentParameters(element?.Element(XmlElement.Parameters)),
                ParameterSets = ParseParameterSets(element),
                ChannelRefs = ParseComponentChannelReferences(element?.Element(XmlElement.ChannelReferences)),
                Restrictions = ParseComponentRestrictions(element?.Element(XmlElement.Restrictions)),
                ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlAttribute.ConfEstMilliSec),
                SlotsDefinitions = slotsDefinitionsParser.Parse(element)
            };

        /// <summary>
        /// A missing "channels" container gives an empty array through the same ?. and ?? pattern
        /// used for subcomponents.
        /// </summary>
        private IEnumerable<RawDefinitionsModel.ComponentChannel> ParseComponentChannels(XElement element)
            => element?.Elements(XmlElement.Channel)
                .Select(ParseComponentChannel)
                .Where(channel => channel != null) ?? Array.Empty<RawDefinitionsModel.ComponentChannel>();

        /// <summary>
        /// The channel's urn attribute is stored as TypeUrn and its "id" attribute as SlotId. Data
        /// point templates come from the channel's "dataPoints" children.
        /// </summary>
        private RawDefinitionsModel.ComponentChannel ParseComponentChannel(XElement element)
            => new RawDefinitionsModel.ComponentChannel
            {
                Name = ReceiveStringAttribute(element, XmlAttribute.Name),
                TypeUrn = ReceiveStringAttribute(element, XmlAttribute.Urn),
                Count = ReceiveIntegerAttribute(element, XmlAttribute.Count),
                DependencyParameter = ReceiveStringAttribute(element, XmlAttribute.DependencyParameter),
                DependencyCondition = ReceiveStringAttribute(element, XmlAttribute.DependencyCondition),
                DefaultIcon = ReceiveIntegerAttribute(element, XmlAttribute.DefaultIcon),
                Parameter = ParseComponentParameters(element.Element(XmlElement.Parameters)),
                ParameterSets = ParseParameterSets(element),
                DataPoints = ParseDataPoints(element),
                ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlAttribute.ConfEstMilliSec),
                FromTemplate = ReceiveStringAttribute(element, XmlAttribute.FromTemplate),
                FieldType = ReceiveStringAttribute(element, XmlAttribute.FieldType),
                SlotId = ReceiveStringAttribute(element, XmlAttribute.SlotId)
            };

        /// <summary>
        /// Parameters are delegated only when the container exists and the parameter parser accepts
        /// it; otherwise an empty array is returned.
        /// </summary>
        private IEnumerable<IRawParameterModelBase> ParseComponentParameters(XElement element)
            => element != null && parameterParser.CanParse(element)
                ? parameterParser.Parse(element)
                : new IRawParameterModelBase[0];


        private IEnumerable<RawDefinitionsModel.ChannelDataPointTemplate> ParseDataPoints(XElement element)
        {
            // Elements(...).Elements() collects the children of every "dataPoints" child into one
            // array. For example, two "dataPoints" blocks with three entries each give six
            // elements, passed together in a single CanParse and Parse call.
            var dpEntries = element.Elements(XmlElement.DataPoints).Elements().ToArray();

            return dpEntries != null && dataPointParser.CanParse(dpEntries)
                ? dataPointParser.Parse(dpEntries)
                : new RawDefinitionsModel.ChannelDataPointTemplate[0];
        }

        /// <summary>
        /// A missing "channelRefs" container gives an empty array.
        /// </summary>
        private IEnumerable<RawDefinitionsModel.ComponentChannelRef> ParseComponentChannelReferences(XElement element)
            => element?.Elements(XmlElement.ChannelReference)
                   .Select(ParseComponentChannelReference)
                   .Where(chRef => chRef != null) ?? Array.Empty<RawDefinitionsModel.ComponentChannelRef>();

        /// <summary>
        /// A channel reference keeps both its own urn, as TypeUrn, and the referenced urn, as
        /// ReferenceTypeUrn. Unlike a channel, it has parameters but no parameter sets or data
        /// points.
        /// </summary>
        private RawDefinitionsModel.ComponentChannelRef ParseComponentChannelReference(XElement element)
            => new RawDefinitionsModel.ComponentChannelRef
            {
                Name = ReceiveStringAttribute(element, XmlAttribute.Name),
                TypeUrn = ReceiveStringAttribute(element, XmlAttribute.Urn),
                ReferenceTypeUrn = ReceiveStringAttribute(element, XmlAttribute.ReferenceUrn),
                DefaultIcon = ReceiveIntegerAttribute(element, XmlAttribute.DefaultIcon),
                Count = ReceiveIntegerAttribute(element, XmlAttribute.Count),
                DependencyParameter = ReceiveStringAttribute(element, XmlAttribute.DependencyParameter),
                DependencyCondition = ReceiveStringAttribute(element, XmlAttribute.DependencyCondition),
                Parameter = ParseComponentParameters(element?.Element(XmlElement.Parameters)),
                ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlAttribute.ConfEstMilliSec)
            };

        /// <summary>
        /// A missing "restrictions" container gives an empty array.
        /// </summary>
        private IEnumerable<RawDefinitionsModel.Restriction> ParseComponentRestrictions(XElement element)
            => element?.Elements(XmlElement.Restriction)
                   .Select(ParseComponentRestriction)
                   .Where(compRest => compRest != null) ?? Array.Empty<RawDefinitionsModel.Restriction>();

        /// <summary>
        /// Value is read as an integer. Conditions stays a lazy query over the "condition"
        /// children, so it is rebuilt on each enumeration.
        /// </summary>
        private RawDefinitionsModel.Restriction ParseComponentRestriction(XElement element)
            => new RawDefinitionsModel.Restriction
            {
                Type = (RestrictionType?)restrictionTypeConverter.ConvertFromString(ReceiveStringAttribute(element, XmlAttribute.Type)),
                Value = ReceiveIntegerAttribute(element, XmlAttribute.Value),
                Conditions = element?.Elements(XmlElement.Condition)
                    .Select(ParseComponentRestrictionCondition)
                    .Where(condition => condition != null)
            };

        /// <summary>
        /// The condition's Type comes from the "dependencyElem" attribute. Dependencies are copied
        /// into an array each time a condition is built, that is, each time the enclosing
        /// Conditions sequence is enumerated.
        /// </summary>
        private RawDefinitionsModel.Restriction.Condition ParseComponentRestrictionCondition(XElement element)
            => new RawDefinitionsModel.Restriction.Condition
            {
                Type = (RestrictionDepedency?)restrictionDependencyConverter.ConvertFromString(ReceiveStringAttribute(element, XmlAttribute.DependencyType)),
                Operator = (DepedencyOperator?)dependencyOperatorConverter.ConvertFromString(ReceiveStringAttribute(element, XmlAttribute.Operator)),
                Dependencies = element?.Elements(XmlElement.Dependency)
                    .Select(ParseComponentRestrictionConditionDependency)
                    .Where(dependency => dependency != null)
                    .ToArray()
            };

        /// <summary>
        /// A dependency is a plain pair of attribute name and value, both kept as strings with no
        /// conversion.
        /// </summary>
        private RawDefinitionsModel.Restriction.Condition.Dependency ParseComponentRestrictionConditionDependency(XElement element)
            => new RawDefinitionsModel.Restriction.Condition.Dependency
            {
                Attribute = ReceiveStringAttribute(element, XmlAttribute.Attribute),
                Value = ReceiveStringAttribute(element, XmlAttribute.Value)
            };
    }
}
