/*
 * Parses function scene channel items by reusing all of SceneSetModelParser's scene handling; only
 * the type URN and the concrete model created in Create differ. The constructor passes every
 * dependency to the base unchanged, and the base turns the parameter parser factory into a parser
 * for the scene set's generic parameter set name. Create builds an empty FunctionSceneModel and
 * fills it through the inherited Parse.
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
    public class FunctionSceneModelParser : SceneSetModelParser
    {
        /// <summary>
        /// No extra state is held here, so the scene set's generic parameter set name is also used
        /// for function scenes.
        /// </summary>
        public FunctionSceneModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel, Func<string, IParameterModelsParser> parameterModelsParserCreator, Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel, parameterModelsParserCreator, parameterSetsCreator, parameterDependenciesFactory)
        {
        }

        /// <summary>
        /// Replaces the scene set URN inherited from SceneSetModelParser with the function scene
        /// URN.
        /// </summary>
        protected override string TypeUrn => "de.selsatia.schema.channels.FunctionScene";

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model starts with the syndication item's id and a fresh ChannelInformation;
            // Parse fills that same instance in place, and it is then returned.
            IFunctionSceneModel functionSceneModel = new FunctionSceneModel(syndicationItem.Id, new ChannelInformation(), ParameterSetsCreator);
            Parse(functionSceneModel, syndicationItem);

            return functionSceneModel;
        }
    }
}
