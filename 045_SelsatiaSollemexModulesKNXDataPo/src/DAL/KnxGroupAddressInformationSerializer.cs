/*
 * Fills the detail template for group-address-information entities from one imported KNX group
 * address and returns the XML. Each call fetches a fresh template and assigns it to the
 * interpreter's XmlFile. It then writes name, style, data point type, address and object size by
 * node name.
 */
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.DAL
{
    public class KnxGroupAddressInformationSerializer
    {
        private readonly IXmlInterpreter xmlInterpreter;
        private readonly ITemplateFetcher templateFetcher;

        public KnxGroupAddressInformationSerializer(IXmlInterpreter xmlInterpreter, ITemplateFetcher templateFetcher)
        {
            this.xmlInterpreter = xmlInterpreter;
            this.templateFetcher = templateFetcher;
        }
        
        public XElement Serialize(KnxGroupAddressInformationTemplate addressInformationTemplate)
        {
            var xmlFile = templateFetcher.GetTemplate(EntityType.GroupAddressInformation, TemplateRepresentation.Detail);
            xmlInterpreter.XmlFile = xmlFile;

            xmlInterpreter.SetNode("EntityName", addressInformationTemplate.Name);
            // ToString on the enum writes the name of the style member.
            xmlInterpreter.SetNode("Style", addressInformationTemplate.GroupAddressStyle.ToString());
            // A null data point type id or object size becomes an empty string, so those nodes are
            // still written; the name is passed unchanged.
            xmlInterpreter.SetNode("TypeUrn", addressInformationTemplate.DatapointTypeRefId ?? string.Empty);
            xmlInterpreter.SetNode("GAValue", XmlConvert.ToString(addressInformationTemplate.Address));
            xmlInterpreter.SetNode("DataSize", addressInformationTemplate.ObjectSize ?? string.Empty);

            return xmlInterpreter.XmlFile;
        }
    }
}
