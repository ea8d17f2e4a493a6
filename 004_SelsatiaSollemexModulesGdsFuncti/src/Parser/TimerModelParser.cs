/*
 * Maps single-timer channel models to and from XML using the shared timer parser base. Unlike the
 * set-based parsers, the model carries a single TimerConfiguration. Create seeds a TimerModel with
 * empty channel information and fills it via the inherited Parse, which calls InternalParse.
 * Serialize takes the base XML and replaces the Configuration content with the timer
 * configuration, but only when one exists.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Parser
{
    public class TimerModelParser : TimerParserBase
    {
        /// <summary>
        /// Derived once from ITimerModel, and the constructor turns it into the parameter models
        /// parser handed to the base.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName((typeof(ITimerModel)));

        #region Constructors

        public TimerModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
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

        #endregion Constructors


        protected override string TypeUrn => "de.selsatia.schema.channels.Timer";


        #region ParserBase Members

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // All channel information fields start blank or zero, and Parse supplies the real
            // values afterwards.
            var result = new TimerModel(syndicationItem.Id, new ChannelInformation(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, 0, 0, 0, null, null, null, null), ParameterSetsCreator);
            Parse(result, syndicationItem);
            return result;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var timerModel = model as ITimerModel;
            // Any object that is not an ITimerModel, as well as null, fails the as-cast and raises
            // ArgumentNullException.
            if (timerModel == null) throw new ArgumentNullException(nameof(model));
            var xElement = base.Serialize(model) as XElement;
            var xmlInt = CreateXmlInterpreter(xElement);

            // With no timer configuration, the Configuration node is left exactly as
            // base.Serialize produced it rather than being cleared.
            if (timerModel.TimerConfiguration != null)
            {
                var xmlNode = xmlInt.GetNode("Configuration");
                // Clearing first means no earlier content remains beside the newly written timer
                // configuration.
                xmlNode.RemoveAll();
                SerializeTimerConfiguration(xmlNode, timerModel.TimerConfiguration);
            }
            return xmlInt.XmlFile;
        }
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var timerModel = serviceObject as ITimerModel;
            if (timerModel == null) throw new ArgumentNullException(nameof(serviceObject));
            base.InternalParse(xmlInterpreter, timerModel);
            // The timer configuration is parsed into the model only after the base parse has run.
            ParseTimerConfiguration(timerModel);
        }

        #endregion
    }
}
