/*
 * Turns "values" sections into raw Value models, one per "value" child. Urn, description and name
 * are read from child element text rather than from attributes. CanParse requires every root to be
 * named "values" and to hold at least one entry, and Parse flattens all roots lazily.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser
{
    public class RawDefinitionValuesParser_V2 : RawParserBase, IRawElementsParserBase<RawDefinitionsModel.Value>
    {
        /// <summary>
        /// Urn, Description and ValueName name child elements, not attributes. The "valueName" text
        /// is stored as the model's Name.
        /// </summary>
        private struct XmlElement
        {
            public const string Root = "values";
            public const string Entry = "value";
            public const string Urn = "urn";
            public const string Description = "description";
            public const string ValueName = "valueName";
        }

        /// <summary>
        /// One root without entries rejects the whole call. With no elements at all, All returns
        /// true.
        /// </summary>
        public bool CanParse(params XElement[] elements) =>
            elements.All(element => element.Name.LocalName.Equals(XmlElement.Root) && element.Elements(XmlElement.Entry).Any());

        public IEnumerable<RawDefinitionsModel.Value> Parse(params XElement[] elements) =>
            elements
                .SelectMany(this.ParseValues)
                .Where(value => value != null);

        private IEnumerable<RawDefinitionsModel.Value> ParseValues(XElement element)
            => element.Elements(XmlElement.Entry).Select(this.ParseValue).Where(value => value != null);

        private RawDefinitionsModel.Value ParseValue(XElement element)
            => new RawDefinitionsModel.Value
            {
                Urn = ReceiveStringElementValue(element, XmlElement.Urn),
                Description = ReceiveStringElementValue(element, XmlElement.Description),
                Name = ReceiveStringElementValue(element, XmlElement.ValueName)
            };
    }
}
