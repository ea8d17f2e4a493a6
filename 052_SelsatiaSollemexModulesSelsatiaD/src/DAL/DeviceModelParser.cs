/*
 * Converts device entities between a SelsatiaDeviceModel and XML: one path reads a syndication
 * item or a native XML element into a new model, the other fills a native template from a model.
 * Both directions go through the shared XmlInterpreter, whose current document is replaced by
 * Create(XElement) and by Serialize, so each read or write only sees the document set by the most
 * recent of these calls. Capability sections are handled by the injected capability parsers, each
 * owning one child of the capability node named by its SerializationKey. Once the fields are read,
 * product information is filled in by the device info visitor.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel.Syndication;
    using System.Xml;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
    using Selsatia.Sollemex.ConfigurationServiceClient.Service;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Device.Capability;
    using Selsatia.Sollemex.Core.Device;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCapability;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Model;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Model;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Maps device entities between feed items or native XML and SelsatiaDeviceModel, including
    /// network settings and capability sections.
    /// </summary>
    public class DeviceModelParser : EntityParser, IEntityParser
    {
        #region Fields

        /// <summary>
        /// Fixed entity type; it is pushed into the interpreter in the constructor and selects the
        /// native template in Serialize.
        /// </summary>
        private readonly EntityType entityType = EntityType.Device;
        private readonly ITemplateFetcher xmlGenerator;
        /// <summary>
        /// The iteration order of this sequence decides both the order in which sections are parsed
        /// into one capability object and the order of the serialized capability elements.
        /// </summary>
        private readonly IEnumerable<IDeviceCapabilityXmlFileParser> documentParsers;
        private readonly IDeviceInfoVisitor deviceInfoVisitor;

        #endregion

        #region Constr

        public DeviceModelParser(
            XmlInterpreterFallbackDecorator xmlInterpreter,
            ITemplateFetcher xmlGenerator,
            IEnumerable<IDeviceCapabilityXmlFileParser> documentParsers,
            IDeviceInfoVisitor deviceInfoVisitor)
            : base(xmlInterpreter)
        {
            // The interpreter is set up for device entities here, before any parse or serialize
            // call can use it.
            xmlInterpreter.EntityType = this.entityType;
            this.xmlGenerator = xmlGenerator;
            this.documentParsers = documentParsers;
            this.deviceInfoVisitor = deviceInfoVisitor;
        }       
        
        #endregion

        #region Implementation of IEntityParser

        public new IServiceObject Create(SyndicationItem syndicationItem)
        {
            var deviceModel = new SelsatiaDeviceModel(syndicationItem.CreateIdObject());

            this.Parse(deviceModel, syndicationItem);

            return deviceModel;
        }
        
        public override IServiceObject Create(XElement xml)
        {
            this.XmlInterpreter.XmlFile = xml;

            // The model's identity comes from the EntityId node of the incoming XML, so the
            // XmlFile assignment above must happen first.
            var deviceModel = new SelsatiaDeviceModel(new IdObject(new Uri(string.Empty, UriKind.RelativeOrAbsolute), this.XmlInterpreter.GetNodeValue("EntityId")));

            this.InternalParse(deviceModel);
            return deviceModel;
        }

        /// <summary>Serialize the given <paramref name="model"/> to a xml entity which contains all information that are needed to create the concret service entity for this model.</summary>
        /// <param name="model">The element to be serialized.</param>
        /// <returns>A <see cref="XElement"/> containing the data or attributes that are needed to map the service object to a entity or resource on the concret service.</returns>
        public XElement Serialize(IServiceObject model)
        {
            // Any model that is not an IDeviceModel, null included, is rejected with an
            // ArgumentNullException.
            var deviceModel = model as IDeviceModel;
            if (deviceModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // Get template xml
            var xDoc = this.xmlGenerator.GetTemplate(this.entityType, TemplateRepresentation.Native);

            // The template becomes the interpreter's current document, so every SetNode below
            // writes into it rather than into a document parsed earlier.
            this.XmlInterpreter.XmlFile = xDoc;

            this.XmlInterpreter.SetNode("EntityName", deviceModel.EntityName);
            this.XmlInterpreter.SetNode("DeviceType", deviceModel.Type);
            this.XmlInterpreter.SetNode("EntityId", deviceModel.Id.Id);
            this.XmlInterpreter.SetNode("DeviceId", deviceModel.DeviceId);
            this.XmlInterpreter.SetNode("FirmwareVersion", deviceModel.FirmwareVersion);
            this.XmlInterpreter.SetNode("MacAddress", deviceModel.MacAddress);
            // The logical name is written into both LogicalDeviceName and LogicalName;
            // InternalParse reads back only LogicalName.
            this.XmlInterpreter.SetNode("LogicalDeviceName", deviceModel.LogicalName);
            this.XmlInterpreter.SetNode("LogicalName", deviceModel.LogicalName);
            // XmlConvert writes booleans in the XML Schema forms "true" and "false".
            this.XmlInterpreter.SetNode("DHCP", XmlConvert.ToString(deviceModel.IpConfiguration.Dhcp));
            this.XmlInterpreter.SetNode("IpAddress", deviceModel.IpConfiguration.IpAddress);
            this.XmlInterpreter.SetNode("SubnetMask", deviceModel.IpConfiguration.SubnetMask);
            this.XmlInterpreter.SetNode("DefaultGateway", deviceModel.IpConfiguration.DefaultGateway);
            this.XmlInterpreter.SetNode("IpConfigWasSet", XmlConvert.ToString(deviceModel.IpConfigWasSet));
            this.XmlInterpreter.SetNode("IsPhysicalDevice", XmlConvert.ToString(deviceModel.IsPhysicalDevice));
            // A timestamp is written as UTC. Without one, the node is set through SetNilableNode
            // with an empty value. InternalParse skips an empty node and converts a present one
            // back to local time.
            if (deviceModel.IpConfigurationLastChanged != null)
            {
                this.XmlInterpreter.SetNilableNode("IpConfigLastChanged", XmlConvert.ToString(deviceModel.IpConfigurationLastChanged.Value, XmlDateTimeSerializationMode.Utc));
            }
            else
            {
                this.XmlInterpreter.SetNilableNode("IpConfigLastChanged", string.Empty);
            }

            // When the model has no capability object, the template's capability node is left as
            // it is.
            if (deviceModel.Capability != null)
            {
                this.SerializeCapabilities(this.XmlInterpreter.GetNode(XmlConstants.Capability), deviceModel.Capability);
            }

            return this.XmlInterpreter.XmlFile;
        }

        #endregion

        #region Overrides of EntityParserSignaling

        /// <summary>This method can be used to fetch property notifications after parsing the model object.</summary>
        protected override void UpdateProperties(IServiceObject serviceObject)
        {
            // The model's properties are announced one by one after parsing, because the plain
            // auto-properties of SelsatiaDeviceModel raise no change notification when the parser
            // assigns them.
            var model = serviceObject as IDeviceModel;
            model.NotifyProperty(() => model.EntityName);
            model.NotifyProperty(() => model.DeviceId);
            model.NotifyProperty(() => model.MacAddress);
            model.NotifyProperty(() => model.IsPaired);
            model.NotifyProperty(() => model.IpConfigWasSet);
            model.NotifyProperty(() => model.FirmwareVersion);
            model.NotifyProperty(() => model.LogicalName);
            model.NotifyProperty(() => model.IpConfiguration);
            model.NotifyProperty(() => model.IpConfigurationLastChanged);
            model.NotifyProperty(() => model.ProductInformation);
            model.NotifyProperty(() => model.Capability);
        }

        /// <summary>This method can be used to provide own <paramref name="serviceObject"/> parsing mechanism.</summary>
        protected override void InternalParse(IServiceObject serviceObject)
        {
            // As in Serialize, a service object that is not a device model, null included, is
            // rejected.
            var model = serviceObject as IDeviceModel;

            if (model == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            model.EntityName = this.XmlInterpreter.GetNodeValue("EntityName");
            model.Type = this.XmlInterpreter.GetNodeValue("DeviceType");
            model.DeviceId = this.XmlInterpreter.GetNodeValue("DeviceId");
            model.FirmwareVersion = this.XmlInterpreter.GetNodeValue("FirmwareVersion");
            model.MacAddress = this.XmlInterpreter.GetNodeValue("MacAddress");
            model.LogicalName = this.XmlInterpreter.GetNodeValue("LogicalName");
            model.IpConfiguration.Dhcp = this.XmlInterpreter.GetElementValueAs<bool>("DHCP");
            model.IpConfiguration.IpAddress = this.XmlInterpreter.GetNodeValue("IpAddress");
            model.IpConfiguration.SubnetMask = this.XmlInterpreter.GetNodeValue("SubnetMask");
            model.IpConfiguration.DefaultGateway = this.XmlInterpreter.GetNodeValue("DefaultGateway");
            model.IpConfigWasSet = this.XmlInterpreter.GetElementValueAs<bool>("IpConfigWasSet");

            // An empty IpConfigLastChanged node leaves the model's value untouched, which for a
            // newly created model is null. A present value is read as a DateTime and converted to
            // local time.
            if (this.XmlInterpreter.GetNodeValue("IpConfigLastChanged") != string.Empty)
            {
                model.IpConfigurationLastChanged = this.XmlInterpreter.GetCustomTypeValue<DateTime>("IpConfigLastChanged").ToLocalTime();
            }

            model.IsPhysicalDevice = this.XmlInterpreter.GetElementValueAs<bool>("IsPhysicalDevice");
            // Clearing first makes a repeated parse replace the capability sections instead of
            // adding to the previous ones.
            model.Capability.Clear();
            model.Capability.AddCapabilities(this.ParseCapability());

            // Product information is fetched last, after every field above has been assigned from
            // the XML.
            this.deviceInfoVisitor.FetchProductInformation(model);
        }

        #endregion

        /// <summary>
        /// Builds a new capability object from the capability node. Each parser whose
        /// SerializationKey names a child element in the configuration namespace parses that
        /// element into the one shared object, and parsers without a matching element are skipped.
        /// With no capability node, the result is a new DeviceCapability with nothing parsed into
        /// it.
        /// </summary>
        private IDeviceCapability ParseCapability()
        {
            IDeviceCapability capability = new DeviceCapability();

            var node = this.XmlInterpreter.GetNode(XmlConstants.Capability);
            if (node != null)
            {
                foreach (var documentParser in this.documentParsers)
                {
                    var element = node.Element(XmlNamespace.Configuration + documentParser.SerializationKey);
                    if (element != null)
                    {
                        documentParser.Parse(element, capability);
                    }
                }
            }

            return capability;
        }

        /// <summary>
        /// Writes one wrapper element per parser, named by its SerializationKey in the
        /// EntityParser.C namespace and holding the elements that parser returns. A parser that
        /// returns null or no elements adds nothing. For example, with two parsers where only the
        /// first yields elements, the capability node gets exactly one new child.
        /// </summary>
        private void SerializeCapabilities(XElement rootNode, IDeviceCapability capability)
        {
            foreach (var documentParser in this.documentParsers)
            {
                var capabilityElements = documentParser.Serialize(EntityParser.C, capability);
                if (capabilityElements != null && capabilityElements.Any())
                {
                    var capabilityElement = new XElement(EntityParser.C + documentParser.SerializationKey);
                    capabilityElement.Add(capabilityElements);
                    rootNode.Add(capabilityElement);
                }
            }
        }
    }
}
