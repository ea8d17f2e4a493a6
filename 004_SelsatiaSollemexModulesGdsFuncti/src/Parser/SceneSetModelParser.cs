/*
 * Parses and serializes scene set channels on top of TimerParserBase. Parsing runs the base parse
 * first, then reads scene data points and the scene list from the model's Configuration element.
 * The scene list is merged into the model's existing collection by Index, not replaced.
 * Serializing takes the base output, empties its Configuration element and rebuilds it from the
 * model's current scene configurations and data points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Parser
{
    public class SceneSetModelParser : TimerParserBase
    {
        /// <summary>
        /// Resolved once when the type loads; subclasses share this name because they call this
        /// constructor.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(ISceneSetModel));

        /// <summary>
        /// The parameter parser factory is invoked here, so the base receives a ready parser, not
        /// the factory.
        /// </summary>
        public SceneSetModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel, Func<string, IParameterModelsParser> parameterModelsParserCreator, Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel, parameterModelsParserCreator(GenericParameterSetName), parameterSetsCreator, parameterDependenciesFactory)
        {
        }

        protected override string TypeUrn => "de.selsatia.schema.channels.SceneSet";

        /// <summary>
        /// Builds an empty scene set keyed by the item's id; Parse fills this instance, which is
        /// then returned.
        /// </summary>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            ISceneSetModel sceneSetModel = new SceneSetModel(syndicationItem.Id, new ChannelInformation(), ParameterSetsCreator);
            Parse(sceneSetModel, syndicationItem);

            return sceneSetModel;
        }

        /// <summary>
        /// Throws ArgumentNullException both for null and for any model that is not an
        /// ISceneSetModel.
        /// </summary>
        public override XNode Serialize(IServiceObject model)
        {
            var sceneSetModel = model as ISceneSetModel;
            if (sceneSetModel == null) { throw new ArgumentNullException(nameof(model)); }

            var xElement = base.Serialize(model) as XElement;
            var xmlInterpreter = CreateXmlInterpreter(xElement);
            XElement sceneSetConfiguration = xmlInterpreter.GetNode("Configuration");

            // Remove the current Configuration content.
            sceneSetConfiguration.RemoveAll();

            // Create a new one which includes the up-to-date configuration and data points
            SerializeSceneConfigurationAndDataPoints(sceneSetConfiguration, sceneSetModel.SceneConfigurations, sceneSetModel.SceneDataPoints);

            // Returns the interpreter's document, which holds the rebuilt Configuration.
            return xmlInterpreter.XmlFile;
        }

        /// <summary>
        /// Same type check as Serialize. The base parse runs first, then data points, then the
        /// scene list.
        /// </summary>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var sceneSetModel = serviceObject as ISceneSetModel;
            if (sceneSetModel == null) { throw new ArgumentNullException(nameof(serviceObject)); }

            base.InternalParse(xmlInterpreter, sceneSetModel);

            ParseSceneDataPoints(sceneSetModel.SceneDataPoints, sceneSetModel.Configuration);
            ParseSceneConfigurations(sceneSetModel.SceneConfigurations, sceneSetModel.Configuration);
        }

        /// <summary>
        /// Merges by Index and keeps existing instances: a match only gets Enabled and Name copied,
        /// unknown indices are added, and entries absent from the parsed list are removed. For
        /// current {1,2,3} and parsed {2,4}: 2 is updated, 4 added, 1 and 3 removed.
        /// </summary>
        private void ParseSceneConfigurations(ICollection<ISceneSetting> currentSceneConfigurations, XElement configuration)
        {
            IList<ISceneSetting> serviceConfigurations = InternalParseSceneConfigurations(configuration);

            foreach (var serviceConfiguration in serviceConfigurations)
            {
                if (currentSceneConfigurations.Any(tc => tc.Index == serviceConfiguration.Index))
                {
                    var currentConfiguration = currentSceneConfigurations.First(tc => tc.Index == serviceConfiguration.Index);

                    currentConfiguration.Enabled = serviceConfiguration.Enabled;
                    currentConfiguration.Name = serviceConfiguration.Name;
                }
                else
                {
                    currentSceneConfigurations.Add(serviceConfiguration);
                }
            }

            // ToList takes a snapshot first, so removing entries does not alter the sequence being
            // enumerated.
            currentSceneConfigurations.Where(sc => serviceConfigurations.All(tsc => tsc.Index != sc.Index)).ToList().ForEach(sc =>
            {
                currentSceneConfigurations.Remove(sc);
            });
        }

        /// <summary>
        /// A null node or one without SceneSet children gives an empty list, which makes the merge
        /// remove every current scene.
        /// </summary>
        private IList<ISceneSetting> InternalParseSceneConfigurations(XElement configurationNode)
        {
            IList<ISceneSetting> sceneConfigurations = new List<ISceneSetting>();
            if (configurationNode == null) { return sceneConfigurations; }

            var sceneSetNodes = configurationNode.Elements(Namespace + "SceneSet").ToList();
            if (sceneSetNodes.IsEmpty())
            {
                return sceneConfigurations;
            }

            // Gathers Scene elements from every SceneSet child, in document order.
            foreach (var node in sceneSetNodes.Elements(Namespace + "Scene"))
            {
                ISceneSetting sceneConfiguration = ParseScene(node);

                if (sceneConfiguration != null)
                {
                    sceneConfigurations.Add(sceneConfiguration);
                }
            }
            return sceneConfigurations;
        }

        /// <summary>
        /// A missing Enabled or Index becomes an empty string, so bool.Parse or int.Parse throws
        /// FormatException; a missing Name stays null.
        /// </summary>
        private ISceneSetting ParseScene(XElement timerElement)
        {
            ISceneSetting sceneConfiguration = new SceneConfiguration();
            if (timerElement == null) { return sceneConfiguration; }

            sceneConfiguration.Name = timerElement.Element(Namespace + "Name")?.Value;
            sceneConfiguration.Enabled = bool.Parse(timerElement.Element(Namespace + "Enabled")?.Value ?? string.Empty);
            sceneConfiguration.Index = int.Parse(timerElement.Attribute("Index")?.Value ?? string.Empty);

            return sceneConfiguration;
        }
    }
}
