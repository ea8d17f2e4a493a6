/*
 * Converts parameter change attributes between XML and models. A changeAttributes element carries
 * a semicolon-separated dependencyParameter list and setAttribute children, each with an optional
 * semicolon-separated dependencyCondition list plus value, min, max, unit and obvobexHint. Parsing
 * skips elements with other names and leaves absent attributes null or empty. Serialization writes
 * the same element and attribute names and leaves out set-attribute fields that fail their checks.
 * The hint enum goes through one shared TypeConverter in both directions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;


namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterChangeAttributesParser : IParameterChangeAttributesParser
    {
        private static readonly TypeConverter ObvobexHintConverter = TypeDescriptor.GetConverter(typeof(ObvobexHintEnum));
        /// <summary>
        /// ToArray runs the lazy parser at once, so callers get a finished list and parsing errors
        /// surface in this call rather than on later enumeration.
        /// </summary>
        public IEnumerable<IParameterChangeAttributes> Parse(params XElement[] parameterChangeAttributesXmls)
        {
            return ParseChangeAttributes(parameterChangeAttributesXmls)
                .ToArray();
        }

        /// <summary>
        /// Also materialized at once; a null or empty input gives an empty result.
        /// </summary>
        public IEnumerable<XElement> Serialize(params IParameterChangeAttributes[] parameterChangeAttributesModels)
        {
            return SerializeChangeAttributes(parameterChangeAttributesModels)
                .ToArray();
        }

        private IEnumerable<IParameterChangeAttributes> ParseChangeAttributes(
            params XElement[] parameterChangeAttributesXmls)
        {
            foreach (var parameterChangeAttributesXml in parameterChangeAttributesXmls)
            {
                // Both namespace and local name must match, and elements with any other name are
                // skipped without error.
                if (parameterChangeAttributesXml.Name.Equals(XmlNamespace.Configuration + XmlNodes.ChangeAttributes))
                {
                    var changeAttributes = ParseChangeAttributes(parameterChangeAttributesXml);
                    if (changeAttributes != null)
                    {
                        yield return changeAttributes;
                    }
                }
            }
        }

        private IParameterChangeAttributes ParseChangeAttributes(XElement parameterChangeAttributesXml)
        {
            // Splitting on ';' turns a;b into two dependency entries. A missing attribute gives an
            // empty list, while an empty attribute gives one empty entry. SetAttributes takes only
            // direct children in the configuration namespace.
            return new ParameterChangeAttributes
            {
                DependencyParameter = parameterChangeAttributesXml?.Attribute(XmlAttributes.DependencyParameter)
                                          ?.Value.Split(';') ??
                                      Enumerable.Empty<string>(),
                SetAttributes = ParseSetAttributes(
                        parameterChangeAttributesXml?.Elements(XmlNamespace.Configuration + XmlNodes.SetAttribute)
                            .ToArray())
                    .ToArray()
            };
        }

        private IEnumerable<IParameterSetAttribute> ParseSetAttributes(params XElement[] parameterSetAttributeXmls)
        {
            foreach (var parameterSetAttributeXml in parameterSetAttributeXmls)
            {
                var setAttribute = ParseSetAttribute(parameterSetAttributeXml);
                if (setAttribute != null)
                {
                    yield return setAttribute;
                }
            }
        }

        private IParameterSetAttribute ParseSetAttribute(XElement parameterSetAttributeXml)
        {
            // Absent attributes stay null, which the evaluator treats as leaving that field
            // unchanged. Condition entries are positional: the n-th condition applies to the n-th
            // dependency parameter of the enclosing changeAttributes. The hint is converted by
            // name through the enum's TypeConverter, and text it cannot map makes
            // ConvertFromString throw.
            var obvobexHint = parameterSetAttributeXml?.Attribute(XmlAttributes.ObvobexHint)?.Value;
            return new ParameterSetAttribute
            {
                DependencyConditions = parameterSetAttributeXml?
                                           .Attribute(XmlAttributes.DependencyCondition)?
                                           .Value.Split(';') ??
                                       Enumerable.Empty<string>(),
                Value = parameterSetAttributeXml?.Attribute(XmlAttributes.Value)?.Value,
                Min = parameterSetAttributeXml?.Attribute(XmlAttributes.Min)?.Value,
                Max = parameterSetAttributeXml?.Attribute(XmlAttributes.Max)?.Value,
                Unit = parameterSetAttributeXml?.Attribute(XmlAttributes.Unit)?.Value,
                ObvobexHint = obvobexHint == null
                    ? null
                    : ObvobexHintConverter.ConvertFromString(obvobexHint) as ObvobexHintEnum?
            };
        }

        private IEnumerable<XElement> SerializeChangeAttributes(
            params IParameterChangeAttributes[] parameterChangeAttributesModels)
        {
            // A null or empty model array yields no elements.
            if (parameterChangeAttributesModels?.Any() == true)
            {
                foreach (var parameterChangeAttributesModel in parameterChangeAttributesModels)
                {
                    yield return SerializeChangeAttributes(parameterChangeAttributesModel);
                }
            }
        }

        /// <summary>
        /// dependencyParameter is always written, joined with ';' the way Parse splits it, and as
        /// an empty string when the list is null or empty. A null SetAttributes gives no child
        /// elements.
        /// </summary>
        private XElement SerializeChangeAttributes(IParameterChangeAttributes parameterChangeAttributesModel)
        {
            return new XElement(
                XmlNamespace.Configuration + XmlNodes.ChangeAttributes,
                new XAttribute(XmlAttributes.DependencyParameter,
                    parameterChangeAttributesModel.DependencyParameter?.Any() == true
                        ? parameterChangeAttributesModel.DependencyParameter.Aggregate((src, txt) => src + ";" + txt)
                        : string.Empty),
                SerializeSetAttributes(parameterChangeAttributesModel.SetAttributes?.ToArray() ??
                                       Array.Empty<IParameterSetAttribute>()));
        }

        private IEnumerable<XElement> SerializeSetAttributes(params IParameterSetAttribute[] parameterSetAttributeModels)
        {
            foreach (var parameterSetAttributeModel in parameterSetAttributeModels)
            {
                var setAttribute = SerializeSetAttribute(parameterSetAttributeModel);
                if (setAttribute != null)
                {
                    yield return setAttribute;
                }
            }
        }

        /// <summary>
        /// Adds attributes in a fixed order, each only when its predicate accepts the value, so the
        /// resulting element may carry no attributes at all.
        /// </summary>
        private XElement SerializeSetAttribute(IParameterSetAttribute parameterSetAttributeModel)
        {
            var attributeContent = new List<dynamic>();
            // The dependency condition is written only when at least one exists; the value, range,
            // unit and hint below are written either way.
            if (TryCreateAttribute(
                parameterSetAttributeModel.DependencyConditions?.Any() == true
                    ? parameterSetAttributeModel.DependencyConditions.Aggregate((src, txt) => src + ";" + txt)
                    : string.Empty, dependencyConditions => !string.IsNullOrWhiteSpace(dependencyConditions),
                XmlAttributes.DependencyCondition, out var attribute))
            {
                attributeContent.Add(attribute);
            }
            // Value is omitted when it is null or empty.
            if (TryCreateAttribute(parameterSetAttributeModel.Value, value => !string.IsNullOrEmpty(value),
                XmlAttributes.Value, out var valueAttribute))
            {
                attributeContent.Add(valueAttribute);
            }

            // Min and Max are written only when the IsNumeric extension accepts the text; any
            // other text is dropped from the output.
            if (TryCreateAttribute(parameterSetAttributeModel.Min, min => min.IsNumeric(), XmlAttributes.Min,
                out var minAttribute))
            {
                attributeContent.Add(minAttribute);
            }
            if (TryCreateAttribute(parameterSetAttributeModel.Max, max => max.IsNumeric(), XmlAttributes.Max,
                out var maxAttribute))
            {
                attributeContent.Add(maxAttribute);
            }
            // Unlike value, an empty unit string is kept, so an explicitly empty unit survives a
            // round trip.
            if (TryCreateAttribute(parameterSetAttributeModel.Unit, unit => unit != null,
                XmlAttributes.Unit, out var unitAttribute))
            {
                attributeContent.Add(unitAttribute);
            }
            // The hint is written as its converter name, and only when it has a value.
            if (TryCreateAttribute(parameterSetAttributeModel.ObvobexHint.HasValue
                    ? ObvobexHintConverter.ConvertToString(parameterSetAttributeModel.ObvobexHint)
                    : null, obvobexHint => !string.IsNullOrEmpty(obvobexHint),
                XmlAttributes.ObvobexHint, out var obvobexHintAttribute))
            {
                attributeContent.Add(obvobexHintAttribute);
            }

            // The collected attributes become the element's content.
            return new XElement(XmlNamespace.Configuration + XmlNodes.SetAttribute,
                attributeContent.ToArray());
        }

        /// <summary>
        /// Creates the attribute only when the predicate accepts value; otherwise attribute is null
        /// and false is returned.
        /// </summary>
        private bool TryCreateAttribute(string value, System.Predicate<string> condition,
            string xmlAttribute, out XAttribute attribute)
        {
            attribute = condition(value)
                ? new XAttribute(xmlAttribute, value)
                : null;
            return attribute != null;
        }

        /// <summary>
        /// Element names, combined with the configuration namespace wherever they are used.
        /// </summary>
        private struct XmlNodes
        {
            public const string ChangeAttributes = "changeAttributes";
            public const string SetAttribute = "setAttribute";
        }

        /// <summary>
        /// Attribute names, used without a namespace.
        /// </summary>
        private struct XmlAttributes
        {
            public const string DependencyParameter = "dependencyParameter";
            public const string DependencyCondition = "dependencyCondition";
            public const string Value = "value";
            public const string Min = "min";
            public const string Max = "max";
            public const string Unit = "unit";
            public const string ObvobexHint = "obvobexHint";
        }
    }
}
