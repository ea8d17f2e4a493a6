/*
 * Reads the changeAttributes children of a parameter element into raw change-attribute models.
 * Parse yields one model per changeAttributes child, with its semicolon-separated dependency
 * parameters and a lazily built sequence of set entries. Each set entry keeps its condition list,
 * value, unit, min and max as raw strings and turns the optional hint into an enum value. Tag and
 * attribute names are matched without a namespace.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawParameterChangeAttributesParser_V1 : RawParserBase, IRawParameterChangeAttributesParser
    {
        #region [helper]

        /// <summary>
        /// One enum converter for the hint attribute, created once and shared by every instance.
        /// </summary>
        private static readonly TypeConverter ObvobexHintConverter = TypeDescriptor.GetConverter(typeof(ObvobexHintEnum));

        protected struct XmlAttribute
        {
            public const string DependencyParameter = "dependencyParameter";

            public const string DependencyCondition = "dependencyCondition";

            public const string Value = "value";

            public const string Min = "min";

            public const string Max = "max";

            public const string Unit = "unit";

            public const string ObvobexHint = "obvobexHint";
        }

        protected struct XmlTag
        {
            public const string ChangeAttributes = "changeAttributes";

            public const string SetAttribute = "set";
        }

        private const char DependencySeparator = ';';

        #endregion

        #region [public]

        public bool CanParse(XElement element)
        {
            var elements = element.Elements(XmlTag.ChangeAttributes).ToArray();

            // True only when at least one changeAttributes child holds at least one set element.
            return elements?.Any(changeAttribute => changeAttribute.Elements(XmlTag.SetAttribute).Any()) ?? false;
        }

        public IEnumerable<IRawParameterChangeAttributes> Parse(XElement element)
        {
            var changeAttributesElements = element.Elements(XmlTag.ChangeAttributes).ToArray();

            if (changeAttributesElements != null)
            {
                // Every changeAttributes child produces a model, including one with no set
                // elements, because ParseChangeAttribute always builds one.
                foreach (var changeAttributesElement in changeAttributesElements)
                {
                    var result = ParseChangeAttribute(changeAttributesElement);

                    if (result != null)
                        yield return result;
                }
            }
        }

        #endregion

        #region [private]

        private IRawParameterChangeAttributes ParseChangeAttribute(XElement changeAttributesElement)
        {
            var root = new RawParameterChangeAttributes
            {
                DependencyParameter = changeAttributesElement.Attribute(XmlAttribute.DependencyParameter)?.Value?.Split(DependencySeparator).ToArray() ?? Array.Empty<string>(),
                SetAttributes = ParseSetAttributes(changeAttributesElement.Elements(XmlTag.SetAttribute).ToArray())
            };

            return root;
        }

        private IEnumerable<IRawParameterSetAttribute> ParseSetAttributes(params XElement[] setAttributeElements)
        {
            foreach (var setAttributeElement in setAttributeElements)
            {
                var dependencyParameterAttribute = setAttributeElement.Attribute(XmlAttribute.DependencyCondition)?.Value?.Split(DependencySeparator).ToArray();
                var obvobexHintAttributeValue = setAttributeElement.Attribute(XmlAttribute.ObvobexHint)?.Value;

                var dp = new RawParameterSetAttribute
                {
                    DependencyConditions = dependencyParameterAttribute ?? Array.Empty<string>(),

                    Value = setAttributeElement.Attribute(XmlAttribute.Value)?.Value,

                    Unit = setAttributeElement.Attribute(XmlAttribute.Unit)?.Value,

                    Min = setAttributeElement.Attribute(XmlAttribute.Min)?.Value,

                    Max = setAttributeElement.Attribute(XmlAttribute.Max)?.Value,

                    ObvobexHint = string.IsNullOrWhiteSpace(obvobexHintAttributeValue) ? null : ObvobexHintConverter.ConvertFromString(obvobexHintAttributeValue) as ObvobexHintEnum?
                };

                yield return dp;
            }
        }

        #endregion
    }
}
