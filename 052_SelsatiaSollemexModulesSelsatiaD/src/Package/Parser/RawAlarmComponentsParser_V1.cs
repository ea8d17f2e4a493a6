/*
 * Turns a components XML document into a RawAlarmComponentsModel holding a system type read from
 * the root and one entry per component child of the root. Parse hands the root to InternalParse
 * without checking it, so callers are expected to call CanParse first. InternalParse fills a new
 * model in two steps: first the root-level system type, then the component list. Each component's
 * product order goes to the V1 order parser chosen in the constructor. Element and attribute names
 * come from the nested constant structs and are matched exactly, except for the root name test in
 * CanParse.
 */
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawAlarmComponentsParser_V1 : RawParserBase, IRawAlarmComponentsParser
    {
        private readonly IRawOrderParser rawOrderParser;
        /// <summary>
        /// Each parser instance has its own converter; ParseGenericData uses it to turn the root
        /// SystemType attribute text into a SystemTypeEnum.
        /// </summary>
        private readonly SystemTypeEnumConverter systemTypeEnumConverter = new SystemTypeEnumConverter();

        public RawAlarmComponentsParser_V1(IIndex<int, IRawOrderParser> rawOrderParsers)
        {
            // Picks the order parser registered under the V1 package version number, so component
            // orders are always read in the V1 format.
            rawOrderParser = rawOrderParsers[(int)DevicePackageVersion.V1];
        }

        #region Implementation of IDevicePackageParser

        /// <summary>
        /// Can component parser parse this?
        /// </summary>
        public bool CanParse(XDocument document)
        {
            var root = document.Root;
            // The root's local name is compared case-insensitively and its namespace is ignored,
            // but the child lookups below use exact, namespace-free names.
            if (root != null && root.Name.LocalName.Equals(XmlElements.Components, StringComparison.OrdinalIgnoreCase))
            {
                // Accepts the document only if at least one component child has a
                // ComponentTypeCode child; a components root without such a component yields
                // false.
                return root.Elements(XmlElements.Component).Any(component => component.Elements(XmlElements.ComponentTypeCode).Any());
            }

            return false;
        }

        /// <summary>
        /// Convert internal package data to raw model.
        /// </summary>
        public RawAlarmComponentsModel Parse(XDocument document)
        {
            var componentsNode = document.Root;
            // Nothing is checked here: a null Root is passed straight on to InternalParse.
            return InternalParse(componentsNode);
        }

        #endregion

        #region Implementation of IRawAlarmComponentsParser

        /// <summary>
        /// Builds a fresh model on each call, so no state carries over between calls.
        /// </summary>
        public RawAlarmComponentsModel InternalParse(XElement componentsNode)
        {
            var modelDataComponents = GetDefaultDevicePackageComponentModel();

            ParseGenericData(componentsNode, modelDataComponents);
            ParseComponents(componentsNode, modelDataComponents);

            return modelDataComponents;
        }

        #endregion

        protected struct XmlAttributes
        {
            internal const string SystemType = "SystemType";
            internal const string Urn = "urn";
            internal const string DefaultIcon = "defaultIcon";
            internal const string Id = "Id";
            internal const string ShowInCatalog = "ObvobexShowInCatalog";
            internal const string ProductName = "name";
            internal const string Key = "key";
            internal const string Value = "value";
        }

        protected struct XmlElements
        {
            internal const string Components = "components";
            internal const string Component = "component";
            internal const string ComponentTypeCode = "ComponentTypeCode";
            internal const string ComponentPropertyDictionary = "ComponentPropertyDictionary";
            internal const string Property = "Property";
            internal const string Product = "Product";
            internal const string Order = "order";
        }

        private static RawAlarmComponentsModel GetDefaultDevicePackageComponentModel()
        {
            return new RawAlarmComponentsModel();
        }

        private void ParseGenericData(XElement componentsNode, RawAlarmComponentsModel devicePackageAlarmComponentModel)
        {
            var systemType = componentsNode.Attribute(XmlAttributes.SystemType)?.Value;
            // Whenever the conversion result is null, DualW is stored instead, so SystemType is
            // never assigned null here.
            devicePackageAlarmComponentModel.SystemType = (SystemTypeEnum?)systemTypeEnumConverter.ConvertFrom(systemType) ?? SystemTypeEnum.DualW;
        }

        private void ParseComponents(XElement document, RawAlarmComponentsModel devicePackageAlarmComponentModel)
        {
            // Only direct component children are taken; component elements nested deeper are not
            // visited.
            var componentNodes = document.Elements(XmlElements.Component);

            var components = new System.Collections.Generic.List<RawAlarmComponentsModel.AlarmComponentEntry>();

            componentNodes.ForEach(
                component =>
                {
                    components.Add(ParseComponent(component));
                });

            // The list keeps document order; with no component elements it is empty rather than
            // null.
            devicePackageAlarmComponentModel.Components = components;
        }

        private RawAlarmComponentsModel.AlarmComponentEntry ParseComponent(XElement element)
        {
            var componentTypeCode = ReceiveSubElement(element, XmlElements.ComponentTypeCode);
            var componentPropertyDictionary = ReceiveSubElement(element, XmlElements.ComponentPropertyDictionary);
            var product = ReceiveSubElement(element, XmlElements.Product);

            // Urn, icon and catalog flag come from the component element itself, the name from its
            // Product child, and the type code from the Id attribute of its ComponentTypeCode
            // child.
            var componentModel = new RawAlarmComponentsModel.AlarmComponentEntry
                                 {
                                     Urn = ReceiveStringAttribute(element, XmlAttributes.Urn),
                                     DefaultIcon = ReceiveStringAttribute(element, XmlAttributes.DefaultIcon),
                                     ShowInCatalog = ReceiveBoolAttribute(element, XmlAttributes.ShowInCatalog),
                                     Name = ReceiveStringAttribute(product, XmlAttributes.ProductName),
                                     ComponentTypeCode = ReceiveStringAttribute(componentTypeCode, XmlAttributes.Id),
                                     SettingProperties = ParseComponentPropertyDictionary(componentPropertyDictionary)
                                 };

            // Additional order infos on product level.
            var elementPropertyOrder = element.Element(XmlElements.Product)?.Element(XmlElements.Order);
            // Order stays null unless the V1 order parser accepts the element, and that element is
            // itself null when the component has no Product or the Product has no order child.
            componentModel.Order = rawOrderParser.CanParse(elementPropertyOrder) ? rawOrderParser.Parse(elementPropertyOrder) : null;

            return componentModel;
        }

        private System.Collections.Generic.Dictionary<string, string> ParseComponentPropertyDictionary(XElement element)
        {
            var dict = new System.Collections.Generic.Dictionary<string, string>();

            if (element != null)
            {
                var properties = element.Elements();
                foreach (var property in properties)
                {
                    // Every child of the dictionary element counts as a property, whatever its
                    // name. A missing key attribute becomes an empty-string key and a missing
                    // value stays null. Dictionary.Add throws on a repeated key, so two properties
                    // with the same key, or two without one, stop the whole parse.
                    dict.Add(property.Attribute(XmlAttributes.Key)?.Value ?? string.Empty, property.Attribute(XmlAttributes.Value)?.Value);
                }
            }

            return dict;
        }
    }
}
