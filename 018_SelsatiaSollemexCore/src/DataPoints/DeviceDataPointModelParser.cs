/*
 * Supplies the device-specific parts of data point handling on top of DataPointModelParserBase. It
 * reports the DeviceDataPoint category, creates DeviceDataPointModel instances from an id object,
 * and reads and writes the two extra XML nodes Index and KnxIntegration. Parsing falls back to -1
 * when Index is missing or not an integer. Serializing writes -1 and false when the given info is
 * not a device data point model.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public class DeviceDataPointModelParser : DataPointModelParserBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDataPointModelParser"/> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        /// The xml interpretator creator.
        /// </param>
        /// <param name="templateFetcher">
        /// The template fetcher.
        /// </param>
        public DeviceDataPointModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
          : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        /// Gets the Category
        /// </summary>
        public override EntityType Category
        {
            get { return EntityType.DeviceDataPoint; }
        }

        /// <summary>
        /// The data point creator.
        /// </summary>
        /// <param name="idObject">
        /// The id object.
        /// </param>
        /// <returns>
        /// The <see cref="IDataPointModel"/>.
        /// </returns>
        protected override IDataPointModel CreateSpecific(IIdObject idObject)
        {
            return new DeviceDataPointModel(idObject);
        }

        protected override void ParseSpecific(IXmlInterpreter xmlInterpreter, IDataPointModel dataPointModel)
        {
            // Models that do not implement IDeviceDataPointModel pass through without Index or
            // KnxIntegration being set.
            var deviceDataPointModel = dataPointModel as IDeviceDataPointModel;
            if (deviceDataPointModel != null)
            {
                var indexValue = xmlInterpreter.GetNodeValue("Index");
                int parsedIndex;
                // Index is parsed with the invariant culture, so "12" gives 12 whatever the user's
                // settings are. A missing, empty or non-integer node such as "abc" gives -1.
                deviceDataPointModel.Index = int.TryParse(indexValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedIndex) ? parsedIndex : -1;

                deviceDataPointModel.KnxIntegration = xmlInterpreter.GetCustomTypeValue<bool>("KnxIntegration");
            }
        }

        protected override void SerializeSpecific(IXmlInterpreter xmlInterpreter, IDataPointInfo dataPointInfo)
        {
            var deviceDataPointModel = dataPointInfo as IDeviceDataPointModel;

            // XmlConvert writes culture-independent text, such as "-1" and "false" for an info
            // that is not a device model, matching the invariant parse above.
            xmlInterpreter.SetNode("Index", XmlConvert.ToString(deviceDataPointModel?.Index ?? -1));
            xmlInterpreter.SetNode("KnxIntegration", XmlConvert.ToString(deviceDataPointModel?.KnxIntegration ?? false));
        }
    }
}
