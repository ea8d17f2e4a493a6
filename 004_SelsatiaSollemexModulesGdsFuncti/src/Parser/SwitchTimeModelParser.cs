/*
 * Maps switch-time channel models to and from XML on top of the shared timer parser base. Create
 * builds an empty SwitchTimeModel and lets the inherited Parse fill it, and Parse reaches
 * InternalParse. Serialize takes the base XML and replaces its Configuration content with the
 * model's timer configurations. The constructor resolves the generic parameter set name for
 * ISwitchTimeModel and hands the matching parameter models parser to the base.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Parser
{
    public class SwitchTimeModelParser : TimerParserBase
    {
        /// <summary>
        /// Resolved once per type from the interface, so every instance asks the factory for the
        /// same parameter set.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName((typeof(ISwitchTimeModel)));

        public SwitchTimeModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher xmlGenerator,
            Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            Func<IParameterSetsModel> parameterSetsCreator,
            IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator,
                xmlGenerator,
                createChannelModel,
                parameterModelsParserCreator.Invoke(GenericParameterSetName),
                parameterSetsCreator,
                parameterDependenciesFactory
                )
        {
        }

        protected override string TypeUrn => "de.selsatia.schema.channels.SwitchTime";

        #region ParserBase Members

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The channel information starts as empty strings, false flags, zeros and nulls, and
            // Parse supplies the values afterwards.
            var result = new SwitchTimeModel(syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, 0, 0, 0, null, null, null, null), ParameterSetsCreator);
            Parse(result, syndicationItem);
            return result;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var timerModel = model as ISwitchTimeModel;
            // The as-cast yields null for any object that is not an ISwitchTimeModel, so a wrong
            // type raises ArgumentNullException just as null does.
            if (timerModel == null) throw new ArgumentNullException(nameof(model));
            var xElement = base.Serialize(model) as XElement;
            var xmlInt = CreateXmlInterpreter(xElement);
            var xmlNode = xmlInt.GetNode("Configuration");
            // Clears the Configuration node first, so the timer configurations written next
            // replace what the base serialization left there instead of being added to it.
            xmlNode.RemoveAll();
            SerializeTimerConfigurations(xmlNode, timerModel.TimerConfigurations);
            return xmlInt.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var timerModel = serviceObject as ISwitchTimeModel;
            if (timerModel == null) throw new ArgumentNullException(nameof(serviceObject));
            // Base parsing runs first, and the timer configurations are read into the model only
            // after it.
            base.InternalParse(xmlInterpreter, timerModel);
            ParseTimerConfigurations(timerModel);
        }

        #endregion
    }
}
