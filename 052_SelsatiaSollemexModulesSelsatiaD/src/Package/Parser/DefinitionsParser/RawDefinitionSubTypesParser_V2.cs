/*
 * Turns each "subtype" child of a "subtypes" root into a SubType with urn, description and name.
 * CanParse checks the shape, and Parse returns a deferred query over the entries.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawDefinitionsModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    public class RawDefinitionSubTypesParser_V2 : RawParserBase,
        IRawElementsParserBase<SubType>
    {
        /// <summary>
        /// Each element must be a "subtypes" root with at least one "subtype" entry. An empty array
        /// passes.
        /// </summary>
        public bool CanParse(params XElement[] elements)
        {
            return elements.All(element => element.Name.LocalName.Equals(XmlElement.Root)
                                           &&
                                           element.Elements(XmlElement.Entry).Any());
        }

        public IEnumerable<SubType> Parse(params XElement[] elements)
        {
            return elements.SelectMany(ParseValues).Where(value => value != null);
        }

        private IEnumerable<SubType> ParseValues(XElement element)
        {
            return element.Elements(XmlElement.Entry).Select(ParseValue).Where(value => value != null);
        }

        /// <summary>
        /// The name is read from the "subtypeName" element, not from "name".
        /// </summary>
        private SubType ParseValue(XElement element)
        {
            return new SubType
            {
                Urn = ReceiveStringElementValue(element, XmlElement.Urn),
                Description = ReceiveStringElementValue(element, XmlElement.Description),
                Name = ReceiveStringElementValue(element, XmlElement.SubTypeName)
            };
        }

        private struct XmlElement
        {
            public const string Root = "subtypes";
            public const string Entry = "subtype";
            public const string Urn = "urn";
            public const string Description = "description";
            public const string SubTypeName = "subtypeName";
        }
    }
}
