/*
 * Turns a parameterSets XML element into raw parameter-set models. CanParse accepts the element
 * only when its local name is parameterSets and at least one parameterSet child holds a parameter
 * child. Parse then builds one RawParameterSet per parameterSet child. It reads the set's own
 * attributes here and hands each whole set element to the injected parameter parser to get its
 * parameters. Enum attributes go through static type converters, and bool attributes go through
 * the base helpers, which give null for missing or unreadable text.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Linq;

    using Autofac.Features.Indexed;

    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
    using Selsatia.Sollemex.Universal.Types;

    public class RawParameterSetParser_V1 : RawParserBase, IRawParameterSetParser
    {
        private struct XmlAttribute
        {
            public const string Key = "key";

            public const string ObvobexHint = "obvobexHint";

            public const string Persist = "persist";

            public const string CopyToChannel = "copyToChannel";

            public const string ParameterAdoptionType = "parameterAdoptionType";

            public const string UsedInConfiguration = "usedInConfiguration";
        }

        private struct XmlNode
        {
            public const string ParameterSets = "parameterSets";

            public const string ParameterSet = "parameterSet";

            public const string Parameter = "parameter";
        }

        /// <summary>
        /// Parser taken from the injected index under key 1; it receives each whole parameterSet
        /// element, not only its parameter children.
        /// </summary>
        private readonly IRawParameterParser parameterParser;

        /// <summary>
        /// Each converter is looked up once per enum type and shared by all instances; the as-casts
        /// below turn its object result into a nullable enum.
        /// </summary>
        private static readonly TypeConverter ObvobexHintConverter = TypeDescriptor.GetConverter(typeof(ObvobexHintEnum));

        private static readonly TypeConverter ParameterAdoptionTypeConverter =
            TypeDescriptor.GetConverter(typeof(ParameterAdoptionType));

        public RawParameterSetParser_V1(IIndex<int, IRawParameterParser> parameterParsers)
        {
            this.parameterParser = parameterParsers[1];
        }

        public bool CanParse(XElement parameterSetsXml)
        {
            // The root is matched by local name only, while children are looked up by plain name
            // with no namespace; a set list whose sets are all empty, such as
            // <parameterSets><parameterSet/></parameterSets>, gives false.
            return XmlNode.ParameterSets.Equals(parameterSetsXml.Name.LocalName)
                   && parameterSetsXml.Elements(XmlNode.ParameterSet).Any(paramSet => paramSet.Elements(XmlNode.Parameter).Any());
        }

        public IEnumerable<IRawParameterSet> Parse(XElement parameterSetsXml)
        {
            // ToArray runs the lazy iterator at once, so every set is built, and any converter
            // exception is thrown, inside Parse rather than when the caller enumerates the result
            // later.
            return this.ParseParameterSets(parameterSetsXml).ToArray();
        }

        private IEnumerable<IRawParameterSet> ParseParameterSets(XElement parameterSetsXml)
        {
            // The child sets are copied to an array before anything is yielded; Key stays null
            // when the key attribute is absent.
            foreach (var paramSetXml in parameterSetsXml.Elements(XmlNode.ParameterSet).ToArray())
            {
                // A missing obvobexHint or parameterAdoptionType attribute passes null to
                // ConvertFromString. For enum converters that throws rather than giving null, so
                // both attributes are effectively required. Missing bool attributes only become
                // null.
                yield return
                    new RawParameterSet
                        {
                            Key = ReceiveStringAttribute(paramSetXml, XmlAttribute.Key),
                            ObvobexHint =
                                ObvobexHintConverter.ConvertFromString(ReceiveStringAttribute(paramSetXml, XmlAttribute.ObvobexHint))
                                as ObvobexHintEnum?,

                            Persist = ReceiveBoolAttribute(paramSetXml, XmlAttribute.Persist),

                            CopyToChannel = ReceiveBoolAttribute(paramSetXml, XmlAttribute.CopyToChannel),
                            Adoptable =
                                ParameterAdoptionTypeConverter.ConvertFromString(
                                    ReceiveStringAttribute(paramSetXml, XmlAttribute.ParameterAdoptionType))
                                as ParameterAdoptionType?,
                            UsedInConfiguration = ReceiveBoolAttribute(paramSetXml, XmlAttribute.UsedInConfiguration),
                            Parameters = this.parameterParser.Parse(paramSetXml)
                        };
            }
        }
    }
}
