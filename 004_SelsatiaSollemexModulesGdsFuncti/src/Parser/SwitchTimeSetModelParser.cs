/*
 * Maps switch-time-set channel models to and from XML, extending the timer parser base with scene
 * data points. Create seeds a SwitchTimeSetModel with blank channel information and fills it
 * through the inherited Parse, which calls InternalParse. Serialize starts from the base XML and
 * rewrites its Configuration content from the timer configurations together with the scene data
 * points. The parameter models parser for ISwitchTimeSetModel is resolved in the constructor and
 * passed to the base.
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
    public class SwitchTimeSetModelParser : TimerParserBase
    {
        /// <summary>
        /// Computed once from ISwitchTimeSetModel and passed through the factory in the constructor
        /// to obtain this parser's parameter models parser.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName((typeof(ISwitchTimeSetModel)));

        public SwitchTimeSetModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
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

        protected override string TypeUrn => "de.selsatia.schema.channels.SwitchTimeSet";

        #region ParserBase Members

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // Channel information begins empty, with empty strings, false, zeros and nulls, and is
            // populated by Parse below.
            var result = new SwitchTimeSetModel(syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, 0, 0, 0, null, null, null, null), ParameterSetsCreator);

            Parse(result, syndicationItem);
            return result;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var switchTimerModel = model as ISwitchTimeSetModel;
            // A null model and a model of another type both end here, because the as-cast returns
            // null for either.
            if (switchTimerModel == null) throw new ArgumentNullException(nameof(model));

            var xElement = base.Serialize(model) as XElement;
            var xmlInt = CreateXmlInterpreter(xElement);

            var xmlNode = xmlInt.GetNode("Configuration");
            // Emptying the node before writing keeps earlier Configuration content from surviving
            // next to the new timer and scene entries.
            xmlNode.RemoveAll();
            SerializeTimerConfigurationAndDataPoints(xmlNode, switchTimerModel.TimerConfigurations, switchTimerModel.SceneDataPoints);
            return xmlInt.XmlFile;
        }
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var switchTimerModel = serviceObject as ISwitchTimeSetModel;
            if (switchTimerModel == null) throw new ArgumentNullException(nameof(serviceObject));
            base.InternalParse(xmlInterpreter, switchTimerModel);

            // Runs after the base parse and reads from the model's Configuration; scene data
            // points are filled in before the timer configurations.
            ParseSceneDataPoints(switchTimerModel.SceneDataPoints, switchTimerModel.Configuration);
            ParseTimerConfigurations(switchTimerModel);
        }

        #endregion
    }
}
