/*
 * Recognizes an order XML element and turns it into a raw order model: CanParse checks the
 * element's local name, and Parse copies the number and description attributes and maps each
 * variation child through ParseVariation.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawOrderParser_V1 : RawParserBase, IRawOrderParser
    {
        /// <summary>
        /// Matches on the local name only, case-sensitively, so an order element in any namespace
        /// is accepted; a null element gives false.
        /// </summary>
        public bool CanParse(XElement xmlElement) => xmlElement?.Name.LocalName.Equals(XmlNode.Order, StringComparison.InvariantCulture) ?? false;

        public IRawOrderModel Parse(XElement xmlElement)
        {
            if (xmlElement == null)
                return null;

            return new RawOrderModel
            {
                Number = xmlElement.Attribute(XmlAttribute.Number)?.Value,
                Description = xmlElement.Attribute(XmlAttribute.Description)?.Value,
                Variations = xmlElement.Elements(xmlElement.Name.Namespace + XmlNode.Variation).Select(ParseVariation)
            };
        }

        #region [helper]

        private IRawOrderVariationModel ParseVariation(XElement xmlElement = null) => new RawOrderModel.RawVariationModel
        {
            Index = ReceiveIntegerAttribute(xmlElement, XmlAttribute.Index),
            Number = ReceiveStringAttribute(xmlElement, XmlAttribute.Number),
            Description = ReceiveStringAttribute(xmlElement, XmlAttribute.Description)
        };

        private struct XmlAttribute
        {
            public const string Number = "number";
            public const string Description = "description";
            public const string Index = "index";
        }

        private struct XmlNode
        {
            public const string Order = "order";
            public const string Variation = "variation";
        }

        #endregion
    }
}
