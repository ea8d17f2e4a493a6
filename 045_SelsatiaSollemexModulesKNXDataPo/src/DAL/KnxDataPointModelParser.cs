using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.DAL
{
    #region Usings
    #endregion

    /// <summary>
    /// Parser to parse all KNX datapoints
    /// </summary>
    public class KnxDataPointModelParser : DataPointModelParserBase
    {
        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="KnxDataPointModelParser" />
        ///     class.
        /// </summary>
        /// 
        /// <param name="xmlInterpreterCreator">
        ///     Xml interpreter
        /// </param>
        /// 
        /// <param name="templateFetcher">
        ///     Template fetcher
        /// </param>
        public KnxDataPointModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        ///     Gets the category.
        /// </summary>
        /// 
        /// <value>
        ///     The category.
        /// </value>
        public override EntityType Category => EntityType.KnxDataPoint;

        /// <summary>
        /// Creates an instance of the specialized type
        /// </summary>
        /// <param name="idObject">Id</param>
        /// 
        /// <returns>
        /// A <see cref="IDataPointModel" />.
        /// </returns>
        protected override IDataPointModel CreateSpecific(IIdObject idObject)
        {
            // Wraps the id in the KNX-specific model so ParseSpecific can later cast it to
            // IKnxDataPointModel.
            return new KnxDataPointModel(idObject);
        }

        /// <summary>
        /// Serializes the specific attributes to XML
        /// </summary>
        /// <param name="xmlInterpreter">XML interpreter</param>
        /// <param name="dataPointInfo">Datapoint info</param>
        protected override void SerializeSpecific(IXmlInterpreter xmlInterpreter, IDataPointInfo dataPointInfo)
        {
            // Only KNX datapoint info carries the read-from-bus flag; other info types write
            // nothing extra.
            if (dataPointInfo is IKnxDataPointInfo knxDataPointInfo)
            {
                xmlInterpreter.SetGenericNode(XmlConstants.PermitReadFromBus, knxDataPointInfo.PermitReadFromBus);
            }
        }

        /// <summary>
        /// Parses all KNX specific datapoint data
        /// </summary>
        /// <param name="xmlInterpreter">XML interpreter</param>
        /// <param name="dataPointModel">Datapoint model</param>
        protected override void ParseSpecific(IXmlInterpreter xmlInterpreter, IDataPointModel dataPointModel)
        {
            ((IKnxDataPointModel)dataPointModel).PermitReadFromBus = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.PermitReadFromBus);
        }
    }
}
