/*
 * Reads a version 1 channel mappings XML document into raw channel mapping definitions. CanParse
 * gates the document on its root element and optional version. Parse then turns each
 * channelMapping element into a definition with its type URNs, name and parameter sets. Each
 * mapping's parameterSets element goes to a parameter set parser taken from the keyed index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawChannelMappingDefinitionsParser_V1 : RawParserBase, IRawChannelMappingDefinitionsParser
    {
        private readonly IRawParameterSetParser parameterSetParser;

        public RawChannelMappingDefinitionsParser_V1(
            IIndex<int, IRawParameterSetParser> parameterSetParsers)
        {
            // The parameter set parser registered under key 1 is fixed at construction and used
            // for every mapping.
            parameterSetParser = parameterSetParsers[1];
        }

        public bool CanParse(XDocument document)
        {
            XElement root = document.Root;

            if ((root != null) && root.Name.LocalName.Equals(XmlNode.ChannelMappings))
            {
                if (root.Attribute(XmlAttribute.Version) != null)
                {
                    XAttribute versionAttribute = root.Attribute(XmlAttribute.Version);
                    // The version must parse as System.Version with major 1: 1.0 and 1.4.2 pass,
                    // 2.0 fails, and a bare 1 fails because Version.TryParse needs at least two
                    // components. A root without a version attribute is accepted.
                    return versionAttribute != null && Version.TryParse(versionAttribute.Value, out var version) && (version.Major == 1);
                }

                return true;
            }

            return false;
        }

        public IRawChannelMappingDefinitions Parse(XDocument document)
        {
            // SingleOrDefault returns null when no channelMappings element exists and throws when
            // there are several.
            XElement channelMappingsElement = document.Descendants(XmlNode.ChannelMappings).SingleOrDefault();
            
            if (channelMappingsElement != null)
            {
                var result = new RawChannelMappingDefinitions
                {
                    ChannelMappings = ParseChannelMappings(channelMappingsElement.Elements(XmlNode.ChannelMapping)),
                };

                return result;
            }

            return null;
        }

        /// <summary>
        /// The sequence is lazy: elements are read and parameter sets parsed only when it is
        /// enumerated, and each enumeration builds new definition objects.
        /// </summary>
        private IEnumerable<IRawChannelMappingDefinition> ParseChannelMappings(IEnumerable<XElement> channelMappings)
        {
            foreach (XElement channelMappingElement in channelMappings)
            {
                var result = new RawChannelMappingDefinition
                {
                    TypeUrn = channelMappingElement.Attribute(XmlAttribute.TypeUrn)?.Value,
                    ChannelTypeUrn = channelMappingElement.Attribute(XmlAttribute.ChannelTypeUrn)?.Value,
                    Name = channelMappingElement.Attribute(XmlAttribute.Name)?.Value,
                    ParameterSets = ParseParameterSets(channelMappingElement),
                };

                yield return result;
            }
        }

        private IEnumerable<IRawParameterSet> ParseParameterSets(XElement templateElement)
        {
            XElement parameterSetsElement = templateElement.Element(XmlNode.ParameterSets);

            if (parameterSetsElement != null && parameterSetParser.CanParse(parameterSetsElement))
            {
                return parameterSetParser.Parse(parameterSetsElement);
            }

            // A missing parameterSets element, or one the parameter set parser rejects, gives an
            // empty list rather than null.
            return new List<IRawParameterSet>();
        }

        private struct XmlAttribute
        {
            public const string Version = "version";
            public const string TypeUrn = "typeUrn";
            public const string Name = "name";
            public const string ChannelTypeUrn = "channelTypeUrn";
        }

        private struct XmlNode
        {
            public const string ChannelMappings = "channelMappings";
            public const string ChannelMapping = "channelMapping";
            public const string ParameterSets = "parameterSets";
        }
    }
}
