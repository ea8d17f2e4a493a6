/*
 * Converts channel mapping models to and from XML. The mapping carries three URN values and a
 * parameter sets model. Create builds a mapping from the item's Id plus a parameter sets factory,
 * then fills it with the base Parse. Serialize writes the three URNs and then the parameter sets.
 * InternalParse reads the same element names back, so both methods must agree on the names for a
 * round trip to keep its values. Both methods use one parameter models parser bound to the generic
 * set name for IChannelMappingModel.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Parser
{
    using System;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Types;

    public class ChannelMappingModelParser : EntityParserBase
    {
        /// <summary>
        /// Derived once from IChannelMappingModel and shared by all instances of this parser.
        /// </summary>
        private static readonly string GenericParameterSetName =
                GenericParameterSetNames.GetParameterSetName(typeof(IChannelMappingModel));

        private readonly Func<IIdObject, Func<IParameterSetsModel>, IChannelMappingModel> createChannelMapping;

        /// <summary>
        /// The parser never calls this factory itself. It hands it to the mapping factory on every
        /// Create, so each new mapping can build its own parameter sets.
        /// </summary>
        private readonly Func<IParameterSetsModel> parameterSetsCreator;

        private readonly IParameterModelsParser parameterModelsParser;

        public ChannelMappingModelParser(
            Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            Func<IIdObject, Func<IParameterSetsModel>, IChannelMappingModel> createChannelMapping,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            ITemplateFetcher templateFetcher,
            Func<IParameterSetsModel> parameterSetsCreator)
            : base(xmlInterpreterCreator, templateFetcher)
        {
            this.createChannelMapping = createChannelMapping;
            this.parameterSetsCreator = parameterSetsCreator;
            this.parameterModelsParser = parameterModelsParserCreator(GenericParameterSetName);
        }

        public override EntityType Category { get; } = EntityType.ChannelMapping;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The mapping gets its Id and parameter sets factory here. Its URNs and parameter
            // values are filled only by the Parse call that follows.
            var channelMapping = this.createChannelMapping(syndicationItem.Id, this.parameterSetsCreator);
            this.Parse(channelMapping, syndicationItem);
            return channelMapping;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // Null and any model that is not an IChannelMappingModel both fail this test and raise
            // ArgumentNullException.
            if (!(model is IChannelMappingModel channelMapping))
            {
                throw new ArgumentNullException(
                    nameof(model),
                    $"The channel mapping can not be null (model instance must be of type {nameof(IChannelMappingModel)}).");
            }

            var parser = this.BeginSerialize(model);

            parser.SetNode("FeatureTypeUrn", channelMapping.FeatureTypeUrn);
            parser.SetNode("ChannelTypeUrn", channelMapping.ChannelTypeUrn);
            // MappingTypeUrn is stored under the plain element name "Urn". InternalParse reads it
            // back from "Urn", so renaming one side loses the value on the next parse.
            parser.SetNode("Urn", channelMapping.MappingTypeUrn);

            // The parameter definition output is not used. Only the set XML's child elements go
            // under ParameterSets.
            this.parameterModelsParser.Serialize(
                channelMapping.ParameterSetsModel,
                null,
                out var parameterSetXml,
                out var parameterDefinitionXmls);

            parser.SetNodeElements("ParameterSets", parameterSetXml.Elements());
            return parser.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            if (!(model is IChannelMappingModel channelMapping))
            {
                // Null or a wrong model type ends parsing before any field is assigned, so a bad
                // model is never left half filled.
                throw new InvalidOperationException("The channelConnector model can not be null.");
            }

            // Each URN is read as a string and overwrites the model's current value. The three
            // reads do not depend on each other's order.
            channelMapping.ChannelTypeUrn = xmlInterpreter.GetCustomTypeValue<string>("ChannelTypeUrn");
            channelMapping.FeatureTypeUrn = xmlInterpreter.GetCustomTypeValue<string>("FeatureTypeUrn");
            channelMapping.MappingTypeUrn = xmlInterpreter.GetCustomTypeValue<string>("Urn");
            // Parameter sets are merged into the mapping's existing parameter sets model after the
            // URNs are set.
            this.parameterModelsParser.Update(
                channelMapping.ParameterSetsModel, null, xmlInterpreter.GetNode("ParameterSets"), null);
        }
    }
}
