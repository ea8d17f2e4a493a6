/*
 * Builds ComponentChannelTemplate records from "channelTemplate" entries under a "components"
 * root. Each template takes its urn, template urn and field type from attributes. It also
 * delegates three child sections to injected parsers: "parameters" to a component parameter
 * parser, "parameterSets" to a parameter-set parser, and the children of "dataPoints" to a data
 * point parser. Each delegated section falls back to an empty collection when it is missing or its
 * parser rejects it, so templates never carry null lists from these steps.
 */
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawDefinitionsModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    public class RawDefinitionsChannelTemplateParser_V1 : RawParserBase,
        IRawElementsParserBase<ComponentChannelTemplate>
    {
        private readonly IRawComponentParameterParser parameterParser;
        private readonly IRawParameterSetParser parameterSetParser;
        private readonly IRawElementsParserBase<ChannelDataPointTemplate> dataPointParser;

        /// <summary>
        /// The registrations are picked by fixed keys: 1 for parameters and parameter sets, 2 for
        /// data points. Changing a key switches the format version used for that section.
        /// </summary>
        public RawDefinitionsChannelTemplateParser_V1(
            IIndex<int, IRawComponentParameterParser> parameterParsers,
            IIndex<int, IRawParameterSetParser> parameterSetParsers,
            IIndex<int, IRawElementsParserBase<ChannelDataPointTemplate>> dataPointParsers)
        {
            parameterParser = parameterParsers[1];
            parameterSetParser = parameterSetParsers[1];
            dataPointParser = dataPointParsers[2];
        }

        /// <summary>
        /// The alarm parser also uses the "components" root name. This check tells the two apart by
        /// requiring at least one "channelTemplate" entry that carries a "templateUrn" attribute.
        /// </summary>
        public bool CanParse(params XElement[] elements)
        {
            return elements.All(element => element.Name.LocalName.Equals(XmlElement.Root)
                                           &&
                                           element.Elements(XmlElement.Entry)
                                               .Any(component => component.Attribute(XmlAttribute.TemplateUrn) != null));
        }

        public IEnumerable<ComponentChannelTemplate> Parse(params XElement[] elements)
        {
            return elements.SelectMany(ParseChannelTemplates).Where(component => component != null);
        }

        private IEnumerable<ComponentChannelTemplate> ParseChannelTemplates(XElement element)
        {
            return
                element.Elements(XmlElement.Entry)
                    .Select(ParseComponentChannelTemplate)
                    .Where(value => value != null);
        }

        /// <summary>
        /// A missing "parameterSets" element or one the set parser rejects yields an empty list.
        /// </summary>
        private IEnumerable<IRawParameterSet> ParseParameterSets(XElement templateElement)
        {
            var parameterSets = templateElement.Element(XmlElement.ParameterSets);

            return parameterSets != null && parameterSetParser.CanParse(parameterSets)
                ? parameterSetParser.Parse(parameterSets)
                : new List<IRawParameterSet>();
        }

        private ComponentChannelTemplate ParseComponentChannelTemplate(XElement element)
        {
            return new ComponentChannelTemplate
            {
                TypeUrn = ReceiveStringAttribute(element, XmlAttribute.Urn),
                TemplateUrn = ReceiveStringAttribute(element, XmlAttribute.TemplateUrn),
                FieldType = ReceiveStringAttribute(element, XmlAttribute.FieldType),
                Parameter = ParseComponentParameters(element?.Element(XmlElement.Parameters)),
                ParameterSets = ParseParameterSets(element),
                DataPoints = ParseDataPoints(element)
            };
        }

        /// <summary>
        /// A missing "parameters" element or one the parser rejects yields an empty array.
        /// </summary>
        private IEnumerable<IRawParameterModelBase> ParseComponentParameters(XElement element)
        {
            return element == null || !parameterParser.CanParse(element)
                ? new IRawParameterModelBase[0]
                : parameterParser.Parse(element);
        }

        /// <summary>
        /// Children of every "dataPoints" container are flattened into one sequence. For two
        /// containers holding two and one data points, the data point parser receives three
        /// elements. The sequence is materialized once for CanParse and again for Parse. If no
        /// child is accepted, the result is an empty array.
        /// </summary>
        private IEnumerable<ChannelDataPointTemplate> ParseDataPoints(XElement element)
        {
            var dataPoints = element.Elements(XmlElement.DataPoints).Elements();

            return dataPoints == null || !dataPointParser.CanParse(dataPoints.ToArray())
                ? new ChannelDataPointTemplate[0]
                : dataPointParser.Parse(dataPoints.ToArray());
        }

        private struct XmlAttribute
        {
            public const string Urn = "urn";
            public const string TemplateUrn = "templateUrn";
            public const string FieldType = "fieldType";
        }

        private struct XmlElement
        {
            public const string Root = "components";
            public const string Entry = "channelTemplate";
            public const string Parameters = "parameters";
            public const string ParameterSets = "parameterSets";
            public const string DataPoints = "dataPoints";
        }
    }
}
