/*
 * Builds Channel records from XML whose root is "channels", one per "channel" child. Each channel
 * carries its urn, name, base type and default read and write indexes. Its "parameters" element is
 * handed to an injected parameter parser, and its direct "dataPoint" children become
 * ChannelDataPoint entries. Parse relies on CanParse having been checked. Its results are deferred
 * queries that re-read the XML on each enumeration.
 */
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawDefinitionsModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    public class RawDefinitionChannelsParser_V2 :
        RawParserBase,
        IRawElementsParserBase<Channel>
    {
        private readonly IRawParameterParser parameterParser;

        /// <summary>
        /// The parser registered under key 1 is resolved once here, so every channel uses that same
        /// parameter parser.
        /// </summary>
        public RawDefinitionChannelsParser_V2(IIndex<int, IRawParameterParser> parameterParser)
        {
            this.parameterParser = parameterParser[1];
        }

        /// <summary>
        /// A root with no "channel" entries is rejected, while an empty elements array passes
        /// because All is true for no items.
        /// </summary>
        public bool CanParse(params XElement[] elements)
        {
            return elements.All(
                element => element.Name.LocalName.Equals(XmlElement.Root) &&
                           element.Elements(XmlElement.Entry).Any());
        }

        public IEnumerable<Channel> Parse(params XElement[] elements)
        {
            return elements.SelectMany(ParseChannels).Where(channel => channel != null);
        }

        private IEnumerable<Channel> ParseChannels(XElement element)
        {
            if (element == null)
            {
                return null;
            }

            return element.Elements(XmlElement.Entry)
                       .Select(ParseChannel)
                       .Where(channel => channel != null);
        }

        /// <summary>
        /// The XML key "channelName" fills EntityName. The "parameters" element may be absent, in
        /// which case null is passed to the parameter parser. Data points are read straight from
        /// the channel, not from a wrapping element.
        /// </summary>
        private Channel ParseChannel(XElement element)
        {
            return new Channel
            {
                Urn = ReceiveStringElementValue(element, XmlElement.Urn),
                EntityName = ReceiveStringElementValue(element, XmlElement.Name),
                BaseTypeUrn = ReceiveStringElementValue(element, XmlElement.BaseTypeUrn),
                DefaultReadIndex = ReceiveIntegerElementValue(element, XmlElement.DefaultReadIndex),
                DefaultWriteIndex = ReceiveIntegerElementValue(element, XmlElement.DefaultWriteIndex),
                Parameters = parameterParser.Parse(element?.Element(XmlElement.Parameters)),
                DataPoints = element?.Elements(XmlElement.Datapoint)
                    .Select(ParseDatapoint)
                    .Where(datapoint => datapoint != null)
            };
        }

        /// <summary>
        /// Mandatory, Read, Write and Event are kept as raw strings. Nothing here converts them to
        /// booleans, so any text in those elements is passed through.
        /// </summary>
        private ChannelDataPoint ParseDatapoint(XElement element)
        {
            return new ChannelDataPoint
            {
                Index = ReceiveIntegerElementValue(element, XmlElement.Index),
                TypeUrn = ReceiveStringElementValue(element, XmlElement.DatapointTypeUrn),
                Name = ReceiveStringElementValue(element, XmlElement.DatapointName),
                Mandatory = ReceiveStringElementValue(element, XmlElement.Mandatory),
                Read = ReceiveStringElementValue(element, XmlElement.Read),
                Write = ReceiveStringElementValue(element, XmlElement.Write),
                Event = ReceiveStringElementValue(element, XmlElement.Event)
            };
        }

        /// <summary>
        /// Element names are matched by exact, case-sensitive string, for example
        /// "dataPointTypeUrn" and "dataPointName".
        /// </summary>
        private struct XmlElement
        {
            public const string Root = "channels";
            public const string Entry = "channel";
            public const string Urn = "urn";
            public const string Name = "channelName";
            public const string BaseTypeUrn = "baseTypeUrn";
            public const string DefaultReadIndex = "defaultReadIndex";
            public const string DefaultWriteIndex = "defaultWriteIndex";
            public const string Parameters = "parameters";
            public const string Datapoint = "dataPoint";
            public const string Index = "index";
            public const string DatapointTypeUrn = "dataPointTypeUrn";
            public const string DatapointName = "dataPointName";
            public const string Mandatory = "mandatory";
            public const string Read = "read";
            public const string Write = "write";
            public const string Event = "event";
        }
    }
}
