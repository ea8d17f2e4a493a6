/*
 * Builds device models from syndication entries and writes them back as configuration XML. Create
 * makes a SelsatiaDeviceModel from the entry's id and hands it to the inherited Parse, while
 * InternalParse copies the nodes of XmlInterpreter's current document onto the model and then asks
 * the product information service to complete it. Serialize goes the other way over the same
 * XmlInterpreter, so its XmlFile holds whichever document was handled last. Capabilities in both
 * directions are delegated to the injected capability parsers, each of which owns the one child of
 * the Capability node named by its SerializationKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Core.Tags;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Device
{
    public class DeviceModelParser : EntityParserBase
    {
        /// <summary>
        /// Enumeration order decides both the order in which parsers fill the same capability
        /// object and the order of the child elements written under Capability.
        /// </summary>
        private readonly IEnumerable<IDeviceCapabilityXmlFileParser> documentParsers;
        private readonly IProductInformationService productInformationService;
        private readonly ITagFactory tagFactory;

        public DeviceModelParser(XmlInterpreterFallbackDecorator xmlInterpreter, ITemplateFetcher xmlGenerator, IEnumerable<IDeviceCapabilityXmlFileParser> documentParsers, IProductInformationService productInformationService, ITagFactory tagFactory)
            : base(xmlInterpreter, xmlGenerator)
        {
            this.documentParsers = documentParsers;
            this.productInformationService = productInformationService;
            this.tagFactory = tagFactory;
        }

        protected override EntityType Category
        {
            get { return EntityType.Device; }
        }

        /// <summary>
        /// Parses the whole entry just to decide, so it costs a full parse and a product
        /// information fetch; only entries whose SystemType is Sollemex are accepted.
        /// </summary>
        public override bool CanExecute(SyndicationItem syndicationItem)
        {
            var deviceModel = Create(syndicationItem) as IDeviceModel;
            return deviceModel != null && deviceModel.SystemType.Equals(SystemTypeEnum.Sollemex);
        }

        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            // Only the id comes from the item here; every other field starts at the model
            // constructor's defaults until Parse fills it.
            var model = new SelsatiaDeviceModel(syndicationItem.CreateIdObject());
            Parse(model, syndicationItem);
            return model;
        }

        public override XElement Serialize(IServiceObject model)
        {
            var deviceModel = model as IDeviceModel;
            // A model that is not an IDeviceModel also ends here, so this exception covers wrong
            // types as well as null.
            if (deviceModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // Runs first because the device nodes below are set on the document the base step
            // leaves in XmlInterpreter, and that same document is what gets returned.
            base.Serialize(model);

            XmlInterpreter.SetNode("DeviceType", deviceModel.Type);
            XmlInterpreter.SetNode("DeviceId", deviceModel.DeviceId);
            XmlInterpreter.SetNode("FirmwareVersion", deviceModel.FirmwareVersion);
            XmlInterpreter.SetNode("MacAddress", deviceModel.MacAddress);
            // The logical name is written under two node names, but InternalParse reads back only
            // LogicalName.
            XmlInterpreter.SetNode("LogicalDeviceName", deviceModel.LogicalName);
            XmlInterpreter.SetNode("LogicalName", deviceModel.LogicalName);
            // XmlConvert writes booleans as "true" or "false", which is the form
            // GetCustomTypeValue<bool> reads back in InternalParse.
            XmlInterpreter.SetNode("DHCP", XmlConvert.ToString(deviceModel.IpConfiguration.Dhcp));
            XmlInterpreter.SetNode("IpAddress", deviceModel.IpConfiguration.IpAddress);
            XmlInterpreter.SetNode("SubnetMask", deviceModel.IpConfiguration.SubnetMask);
            XmlInterpreter.SetNode("DefaultGateway", deviceModel.IpConfiguration.DefaultGateway);
            XmlInterpreter.SetNode("IpConfigWasSet", XmlConvert.ToString(deviceModel.IpConfigWasSet));
            XmlInterpreter.SetNode("IsPhysicalDevice", XmlConvert.ToString(deviceModel.IsPhysicalDevice));
            XmlInterpreter.SetCustomTypeNode("SystemType", deviceModel.SystemType);
            // The date is stored in UTC and InternalParse converts it back with ToLocalTime, so
            // 10:00 local at UTC+2 is written as 08:00Z and read back as 10:00. A missing date
            // becomes an empty nilable node, which InternalParse treats as having no date.
            if (deviceModel.IpConfigurationLastChanged != null)
            {
                XmlInterpreter.SetNilableNode("IpConfigLastChanged", XmlConvert.ToString(deviceModel.IpConfigurationLastChanged.Value, XmlDateTimeSerializationMode.Utc));
            }
            else
            {
                XmlInterpreter.SetNilableNode("IpConfigLastChanged", string.Empty);
            }

            // SerializeCapabilities adds wrapper elements to whatever node GetNode returns for
            // Capability.
            if (deviceModel.Capability != null)
            {
                SerializeCapabilities(XmlInterpreter.GetNode("Capability"), deviceModel.Capability);
            }

            return XmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IServiceObject serviceObject)
        {
            var deviceModel = serviceObject as IDeviceModel;

            if (deviceModel == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            deviceModel.EntityName = XmlInterpreter.GetNodeValue("EntityName");
            deviceModel.Type = XmlInterpreter.GetNodeValue("DeviceType");
            // Tags are derived from DeviceType, so Type has to be read before this line.
            deviceModel.Tags = tagFactory.GetTagObjectsFromDeviceType(deviceModel.Type);
            deviceModel.DeviceId = XmlInterpreter.GetNodeValue("DeviceId");
            deviceModel.FirmwareVersion = XmlInterpreter.GetNodeValue("FirmwareVersion");
            deviceModel.MacAddress = XmlInterpreter.GetNodeValue("MacAddress");
            deviceModel.LogicalName = XmlInterpreter.GetNodeValue("LogicalName");
            deviceModel.IpConfiguration.Dhcp = XmlInterpreter.GetCustomTypeValue<bool>("DHCP");
            deviceModel.IpConfiguration.IpAddress = XmlInterpreter.GetNodeValue("IpAddress");
            deviceModel.IpConfiguration.SubnetMask = XmlInterpreter.GetNodeValue("SubnetMask");
            deviceModel.IpConfiguration.DefaultGateway = XmlInterpreter.GetNodeValue("DefaultGateway");
            deviceModel.IpConfigWasSet = XmlInterpreter.GetCustomTypeValue<bool>("IpConfigWasSet");
            deviceModel.SetSystemType(XmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType"));
            // An empty node means no date was stored, and in that case the model's existing
            // IpConfigurationLastChanged is left as it was.
            if (XmlInterpreter.GetNodeValue("IpConfigLastChanged") != string.Empty)
            {
                deviceModel.IpConfigurationLastChanged = XmlInterpreter.GetCustomTypeValue<DateTime>("IpConfigLastChanged").ToLocalTime();
            }

            deviceModel.IsPhysicalDevice = XmlInterpreter.GetCustomTypeValue<bool>("IsPhysicalDevice");
            // Clearing first keeps a second parse into the same model from piling new capabilities
            // on top of old ones.
            deviceModel.Capability.Clear();
            deviceModel.Capability.AddCapabilities(ParseCapability());

            // Called last so the service receives the model with every parsed field, including
            // Type, already set.
            productInformationService.FetchProductInformation(deviceModel);
        }

        /// <summary>
        /// The cast has no null check, so a service object that is not an IDeviceModel fails on the
        /// first NotifyProperty call. IsPaired is notified because the model computes it from
        /// DeviceId.
        /// </summary>
        protected override void UpdateProperties(IServiceObject serviceObject)
        {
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

        /// <summary>
        /// Returns an empty capability when there is no Capability node. A parser is called only if
        /// its own child element, looked up in the Configuration namespace, exists.
        /// </summary>
        private IDeviceCapability ParseCapability()
        {
            IDeviceCapability capability = new DeviceCapability();
            XElement capabilityElement = XmlInterpreter.GetNode("Capability");
            if (capabilityElement != null)
            {
                foreach (var parser in documentParsers)
                {
                    XElement capabilityItemElement = capabilityElement.Element(XmlNamespace.Configuration + parser.SerializationKey);
                    if (capabilityItemElement != null)
                    {
                        parser.Parse(capabilityItemElement, capability);
                    }
                }
            }

            return capability;
        }

        /// <summary>
        /// A parser that returns null or no elements gets no wrapper. With two parsers where only
        /// the first yields elements, just one child named by its SerializationKey is added.
        /// </summary>
        private void SerializeCapabilities(XElement rootNode, IDeviceCapability capability)
        {
            foreach (var parser in documentParsers)
            {
                var elements = parser.Serialize(XmlNamespace.Configuration, capability);
                if (elements != null && elements.Any())
                {
                    var xElement = new XElement(XmlNamespace.Configuration + parser.SerializationKey);
                    xElement.Add(elements);
                    rootNode.Add(xElement);
                }
            }
        }
    }
}
