/*
 * Builds a RawDefinitionsModel from an XML document whose root is a definitions element, by
 * handing each section element to an element parser chosen once in the constructor.
 * ParseDefinitions reads the root's components, channels, dataPoints, values and subtypes
 * children. The components element goes to three parsers: alarm components, generic components and
 * channel templates. Any section that is absent, or that its parser rejects through CanParse,
 * becomes an empty sequence instead of null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawDefinitionsParser_V2 : RawParserBase, IRawDefinitionsParser
    {
        private readonly IRawElementsParserBase<RawDefinitionsModel.AlarmComponent> alarmComponentsParser;
        private readonly IRawElementsParserBase<RawDefinitionsModel.Component> genericComponentsParser;
        private readonly IRawElementsParserBase<RawDefinitionsModel.Channel> channelsParser;
        private readonly IRawElementsParserBase<RawDefinitionsModel.ComponentChannelTemplate> channelTemplatesParser;
        private readonly IRawElementsParserBase<RawDefinitionsModel.DataPoint> datapointsParser;
        private readonly IRawElementsParserBase<RawDefinitionsModel.Value> valuesParser;
        private readonly IRawElementsParserBase<RawDefinitionsModel.SubType> subTypesParser;

        /// <summary>
        /// Autofac's IIndex looks up each parser by integer key, once, here in the constructor. Key
        /// 2 is used for every parser except channel templates, which use key 1, so the versions
        /// stay fixed for the lifetime of this instance.
        /// </summary>
        public RawDefinitionsParser_V2(
            IIndex<int, IRawElementsParserBase<RawDefinitionsModel.AlarmComponent>> alarmComponentsParser,
            IIndex<int, IRawElementsParserBase<RawDefinitionsModel.Component>> genericComponentsParser,
            IIndex<int, IRawElementsParserBase<RawDefinitionsModel.Channel>> channelsParser,
            IIndex<int, IRawElementsParserBase<RawDefinitionsModel.ComponentChannelTemplate>> channelTemplatesParser,
            IIndex<int, IRawElementsParserBase<RawDefinitionsModel.DataPoint>> datapointsParser,
            IIndex<int, IRawElementsParserBase<RawDefinitionsModel.Value>> valuesParser,
            IIndex<int, IRawElementsParserBase<RawDefinitionsModel.SubType>> subTypesParser)
        {
            this.alarmComponentsParser = alarmComponentsParser[2];
            this.genericComponentsParser = genericComponentsParser[2];
            this.channelsParser = channelsParser[2];
            this.channelTemplatesParser = channelTemplatesParser[1];

            this.datapointsParser = datapointsParser[2];
            this.valuesParser = valuesParser[2];
            this.subTypesParser = subTypesParser[2];
        }

        /// <summary>
        /// Element names are compared case-sensitively by LINQ to XML, so "dataPoints" does not
        /// match an element named "datapoints".
        /// </summary>
        private struct XmlElement
        {
            public const string Definitions = "definitions";
            public const string Components = "components";
            public const string Channels = "channels";
            public const string DataPoints = "dataPoints";
            public const string Values = "values";
            public const string SubTypes = "subtypes";
        }

        /// <summary>
        /// XDocument.Element looks only at the root, so this is true only when the root itself is
        /// named definitions, not when such an element is nested deeper.
        /// </summary>
        public bool CanParse(XDocument document)
        {
            return document.Element(XmlElement.Definitions) != null;
        }

        public RawDefinitionsModel Parse(XDocument document)
        {
            // Parse does not repeat the CanParse check and reads sections from whatever root the
            // document has; if there is no root, the ?. lookups yield null and every collection
            // comes back empty.
            return ParseDefinitions(document.Root);
        }

        private RawDefinitionsModel ParseDefinitions(XElement element)
        {
            // The same components element is passed to three parsers, each picking out its own
            // entries. Each one falls back to empty on its own, so a components section one parser
            // rejects can still fill the other two collections.
            return new RawDefinitionsModel
            {
                AlarmComponents = this.ParseIfPossible(alarmComponentsParser, element?.Element(XmlElement.Components)),
                Components = this.ParseIfPossible(genericComponentsParser, element?.Element(XmlElement.Components)),
                Channels = this.ParseIfPossible(channelsParser, element?.Element(XmlElement.Channels)),
                ChannelTemplates = this.ParseIfPossible(channelTemplatesParser, element?.Element(XmlElement.Components)),
                DataPoints = this.ParseIfPossible(datapointsParser, element?.Element(XmlElement.DataPoints)),
                Values = this.ParseIfPossible(valuesParser, element?.Element(XmlElement.Values)),
                SubTypes = this.ParseIfPossible(subTypesParser, element?.Element(XmlElement.SubTypes))
            };
        }

        /// <summary>
        /// Element parsers take a sequence, so the single section element is wrapped in a one-item
        /// array. The null check runs first so CanParse is never handed an array containing null.
        /// </summary>
        private IEnumerable<T> ParseIfPossible<T>(IRawElementsParserBase<T> parser, XElement element) where T : class
        {
            if (element == null || !parser.CanParse(new[] { element }))
            {
                return Enumerable.Empty<T>();
            }

            return parser.Parse(new[] { element });
        }
    }
}
