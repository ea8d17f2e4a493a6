/*
 * Supplies the ChannelProviderBase-style hooks for DataPointModelParserBase: it creates an
 * InternalDataPointModel for the InternalDataPoint category and maps its KnxIntegration flag to
 * and from an XML node of that name.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    using System;
    using System.Xml;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Universal.Types;

    public class InternalDataPointModelParser : DataPointModelParserBase
    {
        public InternalDataPointModelParser(
            Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        public override EntityType Category
        {
            get { return EntityType.InternalDataPoint; }
        }

        protected override IDataPointModel CreateSpecific(
            IIdObject idObject)
        {
            return new InternalDataPointModel(idObject);
        }

        protected override void ParseSpecific(
            IXmlInterpreter xmlInterpreter, IDataPointModel dataPointModel)
        {
            // If the model passed in is not an IInternalDataPointModel, the cast yields null and
            // the model is left unchanged instead of throwing.
            var internalDataPointModel = dataPointModel as IInternalDataPointModel;
            if (internalDataPointModel != null)
            {
                internalDataPointModel.KnxIntegration = xmlInterpreter.GetCustomTypeValue<bool>("KnxIntegration");
            }
        }

        protected override void SerializeSpecific(
            IXmlInterpreter xmlInterpreter, IDataPointInfo dataPointInfo)
        {
            var internalDataPointInfo = dataPointInfo as IInternalDataPointModel;
            // The node is written even when the info is null or not an internal model; it then
            // holds false. XmlConvert writes the lowercase "true" or "false".
            xmlInterpreter.SetNode("KnxIntegration", XmlConvert.ToString(internalDataPointInfo?.KnxIntegration ?? false));
        }
    }
}
