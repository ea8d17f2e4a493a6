/*
 * Converts channel connectors between syndication items or XML and model objects. Create makes a
 * connector from the item's Id alone, then the base Parse fills it. Serialize starts from
 * BeginSerialize and writes only the parameter sets. InternalParse reads the ParameterSets node
 * back into the model. Both directions share one parameter models parser, which is bound to the
 * generic parameter set name for IChannelConnector.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Parser
{
    using System;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
    using Selsatia.Sollemex.Universal.Types;

    public class ChannelConnectorParser : EntityParserBase
    {
        /// <summary>
        /// Worked out once per type from IChannelConnector, so every instance hands the same set
        /// name to its parameter models parser.
        /// </summary>
        private static readonly string GenericParameterSetName =
                GenericParameterSetNames.GetParameterSetName(typeof(IChannelConnector));

        private readonly Func<IIdObject, IChannelConnector> createChannelConnector;

        private readonly IParameterModelsParser parameterModelsParser;

        public ChannelConnectorParser(
            Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            Func<IIdObject, IChannelConnector> createChannelConnector,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            ITemplateFetcher templateFetcher = null)
            : base(xmlInterpreterCreator, templateFetcher)
        {
            this.createChannelConnector = createChannelConnector;
            // Made once here and reused by Serialize and InternalParse, so writing and reading use
            // the same generic parameter set name.
            this.parameterModelsParser = parameterModelsParserCreator(GenericParameterSetName);
        }

        public override EntityType Category { get; } = EntityType.ChannelConnector;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The new connector carries only its Id at this point. All other content comes from
            // the Parse call that follows.
            var channelConnector = this.createChannelConnector(syndicationItem.Id);
            this.Parse(channelConnector, syndicationItem);
            return channelConnector;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // The pattern test fails both for null and for a model of any other type, and both
            // cases raise ArgumentNullException.
            if (!(model is IChannelConnector channelConnector))
            {
                throw new ArgumentNullException(
                    nameof(model),
                    $"The {nameof(channelConnector)} can not be null (model instance must be of type {nameof(IChannelConnector)}).");
            }

            var parser = this.BeginSerialize(model);

            // Only the parameter set XML output is used. The parameter definition output is
            // discarded.
            this.parameterModelsParser.Serialize(
                channelConnector.ParameterSetsModel,
                null,
                out var parameterSetXml,
                out var parameterDefinitionXmls);

            // Only the child elements of the generated XML are copied under ParameterSets, so its
            // own outer element does not reach the document.
            parser.SetNodeElements("ParameterSets", parameterSetXml.Elements());
            return parser.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            if (!(model is IChannelConnector channelConnector))
            {
                throw new InvalidOperationException($"The {nameof(channelConnector)} model can not be null.");
            }
           
            // Updates the model's existing parameter sets in place from the ParameterSets node,
            // rather than replacing the model.
            this.parameterModelsParser.Update(
                channelConnector.ParameterSetsModel, null, xmlInterpreter.GetNode("ParameterSets"), null);
        }
    }
}
