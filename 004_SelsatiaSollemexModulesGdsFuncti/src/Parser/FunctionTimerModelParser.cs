/*
 * Parses function timer channel items through SwitchTimeSetModelParser, changing only the type URN
 * and the concrete model built in Create. The constructor passes every dependency to the base
 * unchanged. Create makes an empty FunctionTimerModel keyed by the item's id and lets the
 * inherited Parse fill it before returning it.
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
    public class FunctionTimerModelParser : SwitchTimeSetModelParser
    {
        /// <summary>
        /// No state of its own; all dependencies go unchanged to SwitchTimeSetModelParser.
        /// </summary>
        public FunctionTimerModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel, Func<string, IParameterModelsParser> parameterModelsParserCreator, Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel, parameterModelsParserCreator, parameterSetsCreator, parameterDependenciesFactory)
        {
        }

        /// <summary>
        /// Replaces the base parser's type URN with the function timer URN.
        /// </summary>
        protected override string TypeUrn => "de.selsatia.schema.channels.FunctionTimer";

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // Starts from a fresh ChannelInformation, and Parse fills the same instance that is
            // returned.
            IFunctionTimerModel functionTimerModel = new FunctionTimerModel(syndicationItem.Id, new ChannelInformation(), ParameterSetsCreator);
            Parse(functionTimerModel, syndicationItem);

            return functionTimerModel;
        }
    }
}
