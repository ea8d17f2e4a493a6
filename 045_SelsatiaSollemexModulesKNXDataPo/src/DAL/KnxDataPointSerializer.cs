/*
 * Writes the KNX-specific fields of a data point into XML. GetTemplate supplies the detail
 * template for KNX data points. SerializeSpecific writes into whatever document the passed
 * interpreter holds: the read and write group addresses, the ETS device and KO name text, both
 * data-type fields, and the list of listener group addresses.
 */
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.DAL;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using System.Xml;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using System.Xml.Linq;
using System.Linq;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.DAL
{
    public class KnxDataPointSerializer : DataPointSerializerBase, IKnxDataPointSerializer
    {
        private readonly ITemplateFetcher templateFetcher;

        public KnxDataPointSerializer(IXmlInterpreter xmlInterpreter, ITemplateFetcher templateFetcher) : base(xmlInterpreter)
        {
            this.templateFetcher = templateFetcher;
        }

        public override XElement GetTemplate()
        {
            return templateFetcher.GetTemplate(EntityType.KnxDataPoint, TemplateRepresentation.Detail);
        }

        public override void SerializeSpecific(IXmlInterpreter xmlInterpreter, IDataPointInfo dataPointInfo)
        {
            // The cast requires every data point passed here to be a KNX data point; any other
            // kind throws InvalidCastException.
            var knxDataPointInfo = (IKnxDataPointInfo)dataPointInfo;

            // XmlConvert produces culture-independent text for the address values.
            xmlInterpreter.SetNode("ReadGroupAddress", XmlConvert.ToString(knxDataPointInfo.ReadGroupAddress));
            xmlInterpreter.SetNode("WriteGroupAddress", XmlConvert.ToString(knxDataPointInfo.WriteGroupAddress));
            xmlInterpreter.SetNode("EtsDeviceNamesAndKoName", knxDataPointInfo.EtsDeviceNamesAndKoName);
            xmlInterpreter.SetNode("DataTypeKnxString", knxDataPointInfo.DataTypeKnxString);
            xmlInterpreter.SetNode("DataTypeKnx", knxDataPointInfo.DataTypeKnx);

            // The listener list is cleared before it is refilled, so entries already in the
            // template do not mix with this data point's addresses.
            xmlInterpreter.RemoveNodesInsedeOfParent("ListenerGroupAddresses");
            xmlInterpreter.AddNodesWithValues("ListenerGroupAddresses", "GroupAddress", knxDataPointInfo.ListenerGroupAddressCollection.Select(i => XmlConvert.ToString(i.Value)));
        }
    }
}
