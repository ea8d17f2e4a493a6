/*
 * Fills the detail template for group-address entities with one group address's name, description
 * and numeric value, and returns the filled XML. Each call fetches a fresh template and assigns it
 * to the XML interpreter held in a field, and the SetNode calls then write into that document.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using System.Globalization;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Types;
using IXmlInterpreter = Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.IXmlInterpreter;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.DAL
{
    public class GroupAddressTemplateSerializer : IGroupAddressTemplateSerializer
    {
        private readonly IXmlInterpreter xmlInterpreter;
        private readonly ITemplateFetcher templateFetcher;      

        public GroupAddressTemplateSerializer(IXmlInterpreter xmlInterpreter, ITemplateFetcher templateFetcher)
        {
            this.xmlInterpreter = xmlInterpreter;
            this.templateFetcher = templateFetcher;
        }

        public XElement Serialize(IGroupAddressInfo groupaddressTemplate)
        {
            var xmlFile = templateFetcher.GetTemplate(EntityType.GroupAddress, TemplateRepresentation.Detail);
            // SetNode works on whatever document was last assigned to XmlFile, so this assignment
            // must come before the writes below.
            xmlInterpreter.XmlFile = xmlFile;

            xmlInterpreter.SetNode("EntityName", groupaddressTemplate.Name);
            xmlInterpreter.SetNode("Description", groupaddressTemplate.Description);
            // Invariant culture gives plain digits whatever the machine's locale, so 1234 is
            // written as "1234".
            xmlInterpreter.SetNode("Value", groupaddressTemplate.Value.ToString(CultureInfo.InvariantCulture));

            return xmlInterpreter.XmlFile;
        }
    }
}
