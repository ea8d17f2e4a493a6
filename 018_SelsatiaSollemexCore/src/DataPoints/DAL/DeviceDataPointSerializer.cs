/*
 * Serializes device data points into the template that the injected fetcher supplies for the
 * device data point entity type, writing only the common fields from the base class.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.DataPoints.DAL
{
    public class DeviceDataPointSerializer : DataPointSerializerBase, IDeviceDataPointSerializer
    {
        private readonly ITemplateFetcher templateFetcher;

        public DeviceDataPointSerializer(IXmlInterpreter xmlInterpreter, ITemplateFetcher templateFetcher)
            : base(xmlInterpreter)
        {
            this.templateFetcher = templateFetcher;
        }

        public override XElement GetTemplate()
        {
            // Called at the start of every Serialize, so the fetcher is asked for the template on
            // each call.
            return templateFetcher.GetTemplate(EntityType.DeviceDataPoint);
        }
    }
}
