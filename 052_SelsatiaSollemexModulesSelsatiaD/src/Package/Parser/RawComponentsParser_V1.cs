using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.FeatureToggles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    /// <summary>
    /// Reads a general version 1.0 component catalogue. Reserved entries are dropped depending on
    /// the HideInRelease toggle.
    /// </summary>
    public class RawComponentsParser_V1 : RawParserBase, IRawComponentsParser
    {
        private static readonly TypeConverter SystemTypeConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));

        private readonly IRawOrderParser rawOrderParser;

        private struct XmlAttribute
        {
            public const string Version = "version";
            public const string SystemType = "systemType";
            public const string Urn = "urn";
            public const string Standalone = "standalone";
            public const string Category = "category";
            public const string FieldHandler = "fieldHandler";
            public const string Reserved = "reserved";
            public const string SortPrefix = "sortPrefix";
        }

        private struct XmlElement
        {
            public const string RootNode = "components";
            public const string Entity = "component";
            public const string Order = "order";
        }

        public RawComponentsParser_V1(IIndex<int, IRawOrderParser> rawOrderParsers)
        {
            rawOrderParser = rawOrderParsers[(int)DevicePackageVersion.V1];
        }

        #region Implementation of IRawComponentsParser

        public bool CanParse(XDocument document)
        {
            var version = ReceiveVersionAttribute(document.Root, XmlAttribute.Version);

            // This requires the version to be exactly 1.0, at least one component, and at least
            // one component with a non-blank urn. Components without a urn are still parsed later.
            return XmlElement.RootNode.Equals(document.Root?.Name.LocalName) && version.Major == 1 && version.Minor == 0 && document.Root?.Elements(XmlElement.Entity).Any() == true
                   && document.Root.Elements(XmlElement.Entity).Any(element => !string.IsNullOrWhiteSpace(element.Attribute(XmlAttribute.Urn)?.Value));
        }

        public RawComponentsModel Parse(XDocument document)
        {
            return ParseComponents(document.Root);
        }

        #endregion

        #region Conversion Helper

        private RawComponentsModel ParseComponents(XElement xmlElement)
        {
            // A missing systemType attribute passes null into the converter. The result is not
            // defaulted here, so SystemType may end up null.
            var systemType = (SystemTypeEnum?)SystemTypeConverter.ConvertFrom(xmlElement.Attribute(XmlAttribute.SystemType)?.Value);

            var component = new RawComponentsModel
                            {
                                Components = ParseComponentEntries(xmlElement).ToArray(),
                                SystemType = systemType
                            };

            return component;
        }

        private IEnumerable<RawComponentsModel.RawComponentModel> ParseComponentEntries(XElement xmlElement)
        {
            // The elements are copied to an array before the lazy iteration. ParseComponents then
            // materialises the result with ToArray, so the feature toggle is read during Parse
            // itself.
            foreach (var element in xmlElement.Elements(XmlElement.Entity).ToArray())
            {
                var rawComponent = ParseComponent(element);

                if (rawComponent != null)
                {
                    yield return rawComponent;
                }
            }
        }

        private RawComponentsModel.RawComponentModel ParseComponent(XElement xmlElement)
        {
            var isReserved = ReceiveBoolAttribute(xmlElement, XmlAttribute.Reserved);
            // An entry is skipped only when reserved is true and the toggle is off. If the
            // attribute is absent or false, the entry is always kept.
            if (!FeatureToggle.Instance["HideInRelease"] && isReserved == true)
            {
                return null;
            }

            var component = new RawComponentsModel.RawComponentModel
                            {
                                Standalone = ReceiveBoolAttribute(xmlElement, XmlAttribute.Standalone),
                                Category = xmlElement.Attribute(XmlAttribute.Category)?.Value,
                                FieldHandler = xmlElement.Attribute(XmlAttribute.FieldHandler)?.Value,
                                Urn = xmlElement.Attribute(XmlAttribute.Urn)?.Value,
                                Order = rawOrderParser.CanParse(xmlElement.Element(XmlElement.Order)) ? rawOrderParser.Parse(xmlElement.Element(XmlElement.Order)) : null,
                                SortPrefix = xmlElement.Attribute(XmlAttribute.SortPrefix)?.Value
                            };

            return component;
        }

        #endregion
    }
}
