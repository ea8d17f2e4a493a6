/*
 * Builds alarm component records from XML whose root is "components". Each "component" child
 * becomes one AlarmComponent with its urn, name and channels, and each "channel" becomes an
 * AlarmComponentChannel with attributes, a count element and a list of name parameters. CanParse
 * is the only place the input shape is checked; Parse does not repeat it. The results are deferred
 * LINQ queries, so the XML is walked again each time a caller enumerates them.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawDefinitionsModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    public class RawDefinitionAlarmComponentsParser_V2 : RawParserBase, IRawElementsParserBase<AlarmComponent>
    {
        /// <summary>
        /// Every element must be named "components" and hold at least one "component" with both
        /// "urn" and "name" children; other entries in the same root may lack them and are still
        /// parsed. All returns true for an empty array, so a call with no elements is accepted.
        /// </summary>
        public bool CanParse(params XElement[] elements)
        {
            return elements.All(components => components.Name.LocalName.Equals(XmlElement.Root)
                                              && components.Elements(XmlElement.Entry).Any(component =>
                                                  component.Element(XmlElement.Urn)?.Value != null &&
                                                  component.Element(XmlElement.Name)?.Value != null));
        }

        public IEnumerable<AlarmComponent> Parse(params XElement[] elements)
        {
            // A null array gives an empty array instead of a query. A null entry inside the array
            // reaches ParseComponents, which also turns it into an empty array.
            return elements?.SelectMany(ParseComponents)
                       .Where(components => components != null) ??
                   new AlarmComponent[0];
        }

        private IEnumerable<AlarmComponent> ParseComponents(XElement element)
        {
            return element?.Elements(XmlElement.Entry)
                       .Select(ParseComponent)
                       .Where(component => component != null) ??
                   new AlarmComponent[0];
        }

        private AlarmComponent ParseComponent(XElement element)
        {
            return new AlarmComponent
            {
                Urn = ReceiveStringElementValue(element, XmlElement.Urn),
                Name = ReceiveStringElementValue(element, XmlElement.Name),
                Channels = ParseChannels(element.Element(XmlElement.Channels))
            };
        }

        /// <summary>
        /// A missing "channels" element leaves Channels null rather than empty, so consumers must
        /// tell "no channels element" apart from "channels element with no channel children".
        /// </summary>
        private IEnumerable<AlarmComponentChannel> ParseChannels(XElement element)
        {
            if (element == null)
            {
                return null;
            }

            return element.Elements(XmlElement.Channel)
                .Select(ParseChannel)
                .Where(channel => channel != null);
        }

        /// <summary>
        /// Name, type and handler values come from attributes on the channel, but Count comes from
        /// a child "count" element.
        /// </summary>
        private AlarmComponentChannel ParseChannel(XElement element)
        {
            return new AlarmComponentChannel
            {
                Name = ReceiveStringAttribute(element, XmlAttribute.Name),
                FieldType = ReceiveStringAttribute(element, XmlAttribute.FieldType),
                FieldHandlerName = ReceiveStringAttribute(element, XmlAttribute.FieldHandlerName),
                TypeUrn = ReceiveStringAttribute(element, XmlAttribute.TypeUrn),
                Enable = ReceiveBoolAttribute(element, XmlAttribute.Enable),
                Visible = ReceiveBoolAttribute(element, XmlAttribute.Visible),
                Count = ReceiveIntegerElementValue(element, XmlElement.Count),
                NameParameter = ParseNameParameters(element.Element(XmlElement.NameParameters))
            };
        }

        /// <summary>
        /// Blank or whitespace-only "param" values are dropped:
        /// "&lt;nameParameter&gt;&lt;param&gt;A&lt;/param&gt;&lt;param&gt;
        /// &lt;/param&gt;&lt;/nameParameter&gt;" yields just "A". A missing container yields null,
        /// as with channels.
        /// </summary>
        private IEnumerable<string> ParseNameParameters(XElement element)
        {
            if (element == null)
            {
                return null;
            }

            return element.Elements(XmlElement.NameParameter)
                .Select(nameParameter => nameParameter.Value)
                .Where(value => !string.IsNullOrWhiteSpace(value));
        }

        /// <summary>
        /// Attribute names are case-sensitive and PascalCase here, with "TypeURN" in full capitals.
        /// </summary>
        private struct XmlAttribute
        {
            public const string Name = "Name";
            public const string FieldType = "FieldType";
            public const string FieldHandlerName = "FieldHandlerName";
            public const string TypeUrn = "TypeURN";
            public const string Enable = "Enable";
            public const string Visible = "Visible";
        }

        /// <summary>
        /// NameParameters is the wrapping "nameParameter" element, and NameParameter is each
        /// "param" inside it.
        /// </summary>
        private struct XmlElement
        {
            public const string Root = "components";
            public const string Entry = "component";
            public const string Urn = "urn";
            public const string Name = "name";
            public const string Channels = "channels";
            public const string Channel = "channel";
            public const string Count = "count";
            public const string NameParameters = "nameParameter";
            public const string NameParameter = "param";
        }
    }
}
