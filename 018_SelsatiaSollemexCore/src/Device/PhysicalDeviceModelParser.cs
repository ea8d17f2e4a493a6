/*
 * Converts between physical-device entities and their XML content for the configuration service.
 * CanExecute selects this parser for content that lacks an ApplicationTypes node. Create builds a
 * PhysicalDeviceModel from a syndication item and hands it to the base Parse. Serialize writes
 * every persisted property into the interpreter started by BeginSerialize. InternalParse reads the
 * same element names back, turning sentinel values into missing ones, and then asks the product
 * information service to enrich the model.
 */
using System;
using System.Linq;
using System.Xml;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;


namespace Selsatia.Sollemex.Core.Device
{
    using System.Xml.Linq;
    using Selsatia.Sollemex.Universal.Extensions;

    public class PhysicalDeviceModelParser : EntityParserBase
    {
        public PhysicalDeviceModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, IProductInformationService productInformationService) : base(xmlInterpreterCreator, xmlGenerator)
        {
            this.productInformationService = productInformationService;
        }

        private readonly IProductInformationService productInformationService;

        public override EntityType Category
        {
            get { return EntityType.Device; }
        }

        public override bool CanExecute(XElement content)
        {
            // Content with an ApplicationTypes node is left to other parsers, so this parser
            // handles only entries without that node.
            return !CreateXmlInterpreter(content).HasNode("ApplicationTypes");
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The syndication item's Id becomes the model's identity before the remaining fields
            // are filled from its content.
            var physicalDeviceModel = new PhysicalDeviceModel(syndicationItem.Id);

            this.Parse(physicalDeviceModel, syndicationItem);

            return physicalDeviceModel;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var physicalDeviceModel = model as IPhysicalDeviceModel;
            // Any model that is not an IPhysicalDeviceModel, not only null, causes this exception.
            if(physicalDeviceModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // BeginSerialize supplies the interpreter that all of the following node writes
            // target.
            var xmlInterpreter = BeginSerialize(model);

            xmlInterpreter.SetCustomTypeNode("LastDownload", physicalDeviceModel.LastDownload);
            xmlInterpreter.SetCustomTypeNode("LastDataSync", physicalDeviceModel.LastDataSync);
            xmlInterpreter.SetNode("DeviceType", physicalDeviceModel.Type);
            xmlInterpreter.SetNode("DeviceId", physicalDeviceModel.DeviceId);
            // Written with Version.ToString, which InternalParse reads back through ToVersion.
            xmlInterpreter.SetNode("FirmwareVersion", physicalDeviceModel.FirmwareVersion.ToString());
            xmlInterpreter.SetNode("MacAddress", physicalDeviceModel.MacAddress);
            xmlInterpreter.SetNode("DeviceCredentialsContent", physicalDeviceModel.DeviceCredentialsContent);
            // XmlConvert writes the boolean in XML form, true or false, matching
            // GetCustomTypeValue<bool> on read.
            xmlInterpreter.SetNode("DHCP", XmlConvert.ToString(physicalDeviceModel.IpConfiguration.Dhcp));
            xmlInterpreter.SetNode("IpAddress", physicalDeviceModel.IpConfiguration.IpAddress);
            xmlInterpreter.SetNode("SubnetMask", physicalDeviceModel.IpConfiguration.SubnetMask);
            xmlInterpreter.SetNode("DefaultGateway", physicalDeviceModel.IpConfiguration.DefaultGateway);
            xmlInterpreter.SetNode("PrimaryDNS", physicalDeviceModel.IpConfiguration.PrimaryDns);
            xmlInterpreter.SetNode("SecondaryDNS", physicalDeviceModel.IpConfiguration.SecondaryDns);
            xmlInterpreter.SetNode("IpConfigWasSet", XmlConvert.ToString(physicalDeviceModel.IpConfigWasSet));
            xmlInterpreter.SetCustomTypeNode("SystemType", physicalDeviceModel.SystemType);
            xmlInterpreter.SetNode("SmartIndex", physicalDeviceModel.SmartIndex);
            // Each tag becomes its own UserTag element in the configuration namespace, read back
            // through the UserTags/UserTag pair.
            xmlInterpreter.SetNodeElements("UserTags", physicalDeviceModel.Tags.Select(tag => new XElement(XmlNamespace.Configuration + "UserTag", tag)));
            xmlInterpreter.SetCustomTypeNode("CommissioningState", physicalDeviceModel.CommissioningState);

            // A set timestamp is written in UTC. Otherwise an empty nilable node is written, which
            // InternalParse treats as "not set".
            if(physicalDeviceModel.IpConfigurationLastChanged.HasValue)
                xmlInterpreter.SetNilableNode("IpConfigLastChanged", XmlConvert.ToString(physicalDeviceModel.IpConfigurationLastChanged.Value, XmlDateTimeSerializationMode.Utc));
            else
                xmlInterpreter.SetNilableNode("IpConfigLastChanged", string.Empty);

            // Null notes are written as an empty string.
            xmlInterpreter.SetNode("InstallerNotes", physicalDeviceModel.InstallerNotes ?? string.Empty);

            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            // Same type guard as Serialize: a service object of the wrong type is rejected with
            // ArgumentNullException.
            var physicalDeviceModel = serviceObject as IPhysicalDeviceModel;

            if(physicalDeviceModel == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            physicalDeviceModel.Type = xmlInterpreter.GetNodeValue("DeviceType");
            physicalDeviceModel.Tags = xmlInterpreter.GetNodeValueCollectionOfParent("UserTags", "UserTag");
            physicalDeviceModel.DeviceId = xmlInterpreter.GetNodeValue("DeviceId");

            // A missing or empty FirmwareVersion defaults to 1.0, so later version comparisons
            // always have a value.
            if(string.IsNullOrEmpty(xmlInterpreter.GetNodeValue("FirmwareVersion")))
            {
                physicalDeviceModel.FirmwareVersion = new Version(1, 0);
            }
            else
            {
                physicalDeviceModel.FirmwareVersion = xmlInterpreter.GetNodeValue("FirmwareVersion").ToVersion();
            }
            physicalDeviceModel.LastDownload = xmlInterpreter.GetCustomTypeValue<DateTime>("LastDownload");
            // DateTime.MinValue read from the node is treated as "never" and stored as null.
            // LastDataSync below follows the same rule.
            if( (physicalDeviceModel.LastDownload == DateTime.MinValue) )
                physicalDeviceModel.LastDownload = null;

            physicalDeviceModel.LastDataSync = xmlInterpreter.GetCustomTypeValue<DateTime>("LastDataSync");
            if( (physicalDeviceModel.LastDataSync == DateTime.MinValue) )
                physicalDeviceModel.LastDataSync = null;

            physicalDeviceModel.MacAddress = xmlInterpreter.GetNodeValue("MacAddress");
            physicalDeviceModel.DeviceCredentialsContent = xmlInterpreter.GetNodeValue("DeviceCredentialsContent");
            physicalDeviceModel.IpConfiguration.Dhcp = xmlInterpreter.GetCustomTypeValue<bool>("DHCP");
            physicalDeviceModel.IpConfiguration.IpAddress = xmlInterpreter.GetNodeValue("IpAddress");
            physicalDeviceModel.IpConfiguration.SubnetMask = xmlInterpreter.GetNodeValue("SubnetMask");
            physicalDeviceModel.IpConfiguration.DefaultGateway = xmlInterpreter.GetNodeValue("DefaultGateway");
            physicalDeviceModel.IpConfiguration.PrimaryDns = xmlInterpreter.GetNodeValue("PrimaryDNS");
            physicalDeviceModel.IpConfiguration.SecondaryDns = xmlInterpreter.GetNodeValue("SecondaryDNS");
            physicalDeviceModel.IpConfigWasSet = xmlInterpreter.GetCustomTypeValue<bool>("IpConfigWasSet");
            physicalDeviceModel.SystemType = xmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType");
            physicalDeviceModel.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
            physicalDeviceModel.CommissioningState = xmlInterpreter.GetCustomTypeValue<CommissioningStateType>("CommissioningState");

            // An empty node leaves IpConfigurationLastChanged untouched. Otherwise the UTC value
            // written by Serialize is converted to local time, so a 12:00 UTC value read in a
            // UTC+2 zone becomes 14:00.
            if (xmlInterpreter.GetNodeValue("IpConfigLastChanged") != string.Empty)
                physicalDeviceModel.IpConfigurationLastChanged = xmlInterpreter.GetCustomTypeValue<DateTime>("IpConfigLastChanged").ToLocalTime();

            // Runs after Type, FirmwareVersion, SystemType and the other fields are assigned, so
            // the service sees the parsed values. InstallerNotes is read afterwards.
            productInformationService.FetchProductInformation(physicalDeviceModel);

            physicalDeviceModel.InstallerNotes = xmlInterpreter.GetNodeValue("InstallerNotes");
        }
    }
}
