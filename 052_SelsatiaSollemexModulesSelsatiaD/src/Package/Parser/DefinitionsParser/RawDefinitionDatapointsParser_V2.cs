/*
 * Reads datapoint definitions from XML. CanParse checks each dataPoints root, then Parse turns
 * every direct dataPoint child into a DataPoint. The URN, description, value type, subtype and
 * name come from child elements through the inherited ReceiveStringElementValue. The element names
 * are gathered in the private XmlElement struct.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawDefinitionsModel;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    public class RawDefinitionDatapointsParser_V2 : RawParserBase, IRawElementsParserBase<DataPoint>
    {
        #region Implementation of IRawElementsParserBase<out Datapoint>

        /// <summary>
        /// True only when every given element is a dataPoints root with at least one direct
        /// dataPoint child. The root check compares LocalName and so ignores namespaces, while the
        /// child lookup uses a name with no namespace. An empty argument list yields true, as All
        /// does on an empty sequence.
        /// </summary>
        public bool CanParse(params XElement[] elements)
        {
            return elements.All(element => element.Name.LocalName.Equals(XmlElement.Root) && element.Elements(XmlElement.Entry).Any());
        }

        public IEnumerable<DataPoint> Parse(params XElement[] elements)
        {
            // Flattens the entries of all roots into one lazy sequence in root order; no XML is
            // read until the result is enumerated.
            return elements.SelectMany(ParseDatapoints).Where(datapoint => datapoint != null);
        }

        #endregion

        private IEnumerable<DataPoint> ParseDatapoints(XElement element)
        {
            return element.Elements(XmlElement.Entry).Select(ParseDatapoint).Where(parameter => parameter != null);
        }

        private DataPoint ParseDatapoint(XElement element)
        {
            return new DataPoint
            {
                Urn = ReceiveStringElementValue(element, XmlElement.Urn),
                Description = ReceiveStringElementValue(element, XmlElement.Description),
                ValueTypeUrn = ReceiveStringElementValue(element, XmlElement.ValueTypeUrn),
                ValueSubtypeUrn = ReceiveStringElementValue(element, XmlElement.ValueSubTypeUrn),
                Name = ReceiveStringElementValue(element, XmlElement.DatapointName)
            };
        }

        private struct XmlElement
        {
            public const string Root = "dataPoints";
            public const string Entry = "dataPoint";

            public const string Urn = "urn";
            public const string Description = "description";
            public const string ValueTypeUrn = "valueTypeUrn";
            public const string ValueSubTypeUrn = "subtypeUrn";
            public const string DatapointName = "dataPointName";
        }
    }
}
