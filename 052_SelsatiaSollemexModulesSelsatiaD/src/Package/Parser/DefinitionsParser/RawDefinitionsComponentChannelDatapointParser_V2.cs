/*
 * Reads ChannelDataPointTemplate records from a flat array of elements, using only those named
 * "dataPoint". Each template takes its index, default values, type and save flag from attributes.
 * Parse is an iterator, so no attributes are read until the result is enumerated.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawDefinitionsModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    public class RawDefinitionsComponentChannelDatapointParser_V2 :
        RawParserBase,
        IRawElementsParserBase<ChannelDataPointTemplate>
    {
        /// <summary>
        /// Any is used here, so a mixed array is accepted if at least one element is a "dataPoint".
        /// An empty array is rejected.
        /// </summary>
        public bool CanParse(params XElement[] elements)
        {
            return elements.Any(element => element.Name.LocalName.Equals(XmlElement.DataPoint));
        }

        /// <summary>
        /// Elements with other names are skipped, not rejected. For [dataPoint, foo, dataPoint],
        /// CanParse returns true and Parse yields two templates. The type comes from the short
        /// "dpt" attribute.
        /// </summary>
        public IEnumerable<ChannelDataPointTemplate> Parse(params XElement[] elements)
        {
            var datapoints = elements.Where(element => element.Name.LocalName.Equals(XmlElement.DataPoint)).ToArray();

            if (datapoints == null)
            {
                yield break;
            }

            foreach (var datapoint in datapoints)
            {
                yield return new ChannelDataPointTemplate
                {
                    Index = ReceiveIntegerAttribute(datapoint, XmlAttribute.Index),
                    DefaultValue = ReceiveStringAttribute(datapoint, XmlAttribute.DefaultValue),
                    DefaultValueInit = ReceiveStringAttribute(datapoint, XmlAttribute.DefaultValueInit),
                    DatapointType = ReceiveStringAttribute(datapoint, XmlAttribute.DataPointType),
                    SaveValue = ReceiveBoolAttribute(datapoint, XmlAttribute.SaveValue)
                };
            }
        }

        private struct XmlAttribute
        {
            public const string Index = "index";
            public const string DefaultValueInit = "defaultValueInit";
            public const string DefaultValue = "defaultValue";
            public const string DataPointType = "dpt";
            public const string SaveValue = "saveValue";
        }

        private struct XmlElement
        {
            public const string DataPoint = "dataPoint";
        }
    }
}
