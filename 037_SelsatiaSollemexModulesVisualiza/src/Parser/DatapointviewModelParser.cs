/*
 * Converts datapoint view models to and from their XML form. Serialize starts from the base
 * class's BeginSerialize output and writes three values into it: the datapoint type URN, the
 * datapoint URN and the index. Create gets a model from the injected factory using the syndication
 * item's id, then passes it to the base Parse. InternalParse reads the same three nodes back.
 * Serialize accepts any IDatapointviewModel, but InternalParse accepts only the concrete
 * DatapointviewModel.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Models.Functions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Parser
{
    public class DatapointviewModelParser : EntityParserBase
    {
        /// <summary>
        /// Factory that builds the empty model from the item's id; parsing in Create succeeds only
        /// if it returns a DatapointviewModel.
        /// </summary>
        readonly Func<IIdObject, IDatapointviewModel> createDatapointviewModel;

        public DatapointviewModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher, Func<IIdObject, IDatapointviewModel> createDatapointviewModel) : base(xmlInterpreterCreator, templateFetcher)
        {
            this.createDatapointviewModel = createDatapointviewModel;
        }

        public override EntityType Category => EntityType.DatapointView;

        public override XNode Serialize(IServiceObject model)
        {
            var dataPointview = model as IDatapointviewModel;
            // A null model, or one of another type, stops here before any XML is built.
            if(dataPointview == null) throw new InvalidOperationException("The model can not be null.");

            var xmlInterpreter = BeginSerialize(model);
            xmlInterpreter.SetNode("DataPointTypeUrn", dataPointview.TypeUrn);
            xmlInterpreter.SetNode("DataPointUrn", dataPointview.DatapointUrn);
            // Written with the generic setter because Index is an int; InternalParse reads it back
            // as int.
            xmlInterpreter.SetGenericNode("Index", dataPointview.Index);

            return xmlInterpreter.XmlFile;
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var returnValue = createDatapointviewModel(syndicationItem.Id);
            Parse(returnValue, syndicationItem);
            return returnValue;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var dataPointview = model as DatapointviewModel;
            // The check is on the concrete class, so other IDatapointviewModel implementations are
            // rejected.
            if(!(model is DatapointviewModel)) throw new InvalidOperationException("The model can not be null.");

            dataPointview.TypeUrn = xmlInterpreter.GetNodeValue("DataPointTypeUrn");
            dataPointview.DatapointUrn = xmlInterpreter.GetNodeValue("DataPointUrn");
            dataPointview.Index = xmlInterpreter.GetCustomTypeValue<int>("Index");
        }

        protected override void UpdateProperties(IServiceObject serviceObject)
        {
            base.UpdateProperties(serviceObject);
            var model = serviceObject as DatapointviewModel;

            // After the base update, only TypeUrn gets an extra change notification. A cast
            // failure skips it through the null-conditional call.
            model?.NotifyProperty(() => model.TypeUrn);
        }
    }
}
