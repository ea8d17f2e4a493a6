/*
 * Gives the base serializer the XML template for internal data point descriptors. It fetches the
 * template from the injected template fetcher in its default representation on every GetTemplate
 * call, without caching it. SerializeSpecific writes nothing extra, so the xmlInterpreter passed
 * to it is left as it arrives.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.DataPoints.DAL
{
    public class InternalDataPointSerializer : DataPointSerializerBase, IInternalDataPointSerializer
    {
        private readonly ITemplateFetcher templateFetcher;
        public InternalDataPointSerializer(IXmlInterpreter xmlInterpreter, ITemplateFetcher templateFetcher)
            : base(xmlInterpreter)
        {
            this.templateFetcher = templateFetcher;
        }
        public override XElement GetTemplate()
        {
            return templateFetcher.GetTemplate(EntityType.InternalDataPointDescriptor, TemplateRepresentation.Default);
        }
        public override void SerializeSpecific(IXmlInterpreter xmlInterpreter, IDataPointInfo dataPointInfo)
        {
            // fill specific info to the object for serialization when required
        }
    }
}
