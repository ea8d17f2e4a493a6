/*
 * Reads a version 1 dualTecMappings XML document into raw function mappings and channel infos.
 * CanParse accepts a document only when the root is dualTecMappings and both its functionMappings
 * and channelInfos sections hold at least one child element. Parse itself checks only that a root
 * exists. Function mappings copy their function, sensor and actuator URN attributes as text, while
 * channel infos also convert the classification attribute into the DualTecChannelClassification
 * enum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawDualTecMappingsParser_V1 : IRawDualTecMappingsParser
    {
        /// <summary>
        /// Created once and shared by every parse; TypeDescriptor returns the converter registered
        /// for the enum type.
        /// </summary>
        private static readonly TypeConverter ChannelClassificationConverter = TypeDescriptor.GetConverter(typeof(DualTecChannelClassification));
        private struct XmlAttribute
        {
            public const string FunctionUrn = "functionUrn";
            public const string ChannelUrn = "channelUrn";
            public const string SensorChannelUrn = "sensorChannelUrn";
            public const string SensorStyleUrn = "sensorStyleUrn";
            public const string ActuatorChannelUrn = "actuatorChannelUrn";
            public const string ActuatorStyleUrn = "actuatorStyleUrn";
            public const string Classification = "classification";
        }

        private struct XmlElement
        {
            public const string DualTecMappings = "dualTecMappings";
            public const string FunctionMappings = "functionMappings";
            public const string FunctionMapping = "functionMapping";
            public const string ChannelInfos = "channelInfos";
            public const string ChannelInfo = "channelInfo";
        }

        public bool CanParse(XDocument document)
        {
            var root = document.Root;
            // The root name is compared without its namespace.
            if (root != null && XmlElement.DualTecMappings.Equals(root.Name.LocalName))
            {
                var functionMappings = root.Element(XmlElement.FunctionMappings);
                // A missing section and an empty section both count as false through the
                // null-coalescing default.
                if (functionMappings?.Elements(XmlElement.FunctionMapping).Any() ?? false)
                {
                    var channelInfos = root.Element(XmlElement.ChannelInfos);
                    return channelInfos?.Elements(XmlElement.ChannelInfo).Any() ?? false;
                }
            }

            return false;
        }

        public RawDualTecMappings Parse(XDocument document)
        {
            var root = document.Root;
            if (root == null)
            {
                return null;
            }

            // A missing functionMappings or channelInfos element yields an empty sequence, not
            // null, because the helpers fall back to Enumerable.Empty.
            return new RawDualTecMappings()
            {
                FunctionMappings = ParseFunctionMappings(root.Element(XmlElement.FunctionMappings)),
                ChannelInfos = ParseChannelInfos(root.Element(XmlElement.ChannelInfos))
            };
        }

        /// <summary>
        /// Both helpers are iterators, so attributes are read and objects built only when the
        /// result is enumerated, and again on each enumeration; a missing attribute becomes null.
        /// </summary>
        private IEnumerable<RawDualTecFunctionMapping> ParseFunctionMappings(XElement functionMappings)
        {
            foreach (var mapping in functionMappings?.Elements(XmlElement.FunctionMapping) ?? Enumerable.Empty<XElement>())
            {
                var functionMapping = new RawDualTecFunctionMapping()
                {
                    FunctionUrn = mapping.Attribute(XmlAttribute.FunctionUrn)?.Value,
                    SensorChannelUrn = mapping.Attribute(XmlAttribute.SensorChannelUrn)?.Value,
                    SensorStyleUrn = mapping.Attribute(XmlAttribute.SensorStyleUrn)?.Value,
                    ActuatorChannelUrn = mapping.Attribute(XmlAttribute.ActuatorChannelUrn)?.Value,
                    ActuatorStyleUrn = mapping.Attribute(XmlAttribute.ActuatorStyleUrn)?.Value
                };

                yield return functionMapping;
            }
        }

        private IEnumerable<RawDualTecChannelInfo> ParseChannelInfos(XElement channelInfos)
        {
            foreach (var info in channelInfos?.Elements(XmlElement.ChannelInfo) ?? Enumerable.Empty<XElement>())
            {
                string classification = info.Attribute(XmlAttribute.Classification)?.Value;
                var channelInfo = new RawDualTecChannelInfo()
                {
                    ChannelUrn = info.Attribute(XmlAttribute.ChannelUrn)?.Value,
                    Classification = classification == null ? null : (DualTecChannelClassification?) ChannelClassificationConverter.ConvertFromString(classification)
                };

                yield return channelInfo;
            }
        }
    }
}
