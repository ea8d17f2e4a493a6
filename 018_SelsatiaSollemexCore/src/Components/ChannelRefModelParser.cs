/*
 * Maps a channel reference model to and from its XML form. Create builds an empty model for a
 * syndication item's Id, attaches a new parameter sets model and hands the item to the inherited
 * Parse. InternalParse fills the scalar fields, the dependencies and the parameters from the XML
 * interpreter, and Serialize writes the same fields back. Dependencies are split into a parameter
 * node and a condition node through the dependencies factory. Parameters go through one parser
 * built for this model type's generic parameter set name.
 */
namespace Selsatia.Sollemex.Core.Components
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Types;

    public class ChannelRefModelParser : EntityParserBase
    {
        /// <summary>
        /// Computed once per type from the IChannelRefModel interface; its only use is to build the
        /// parameter parser in the constructor.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IChannelRefModel));

        private readonly IParameterModelsParser parameterModelsParser;
        private readonly Func<IParameterSetsModel> parameterSetsCreator;
        private readonly IParameterDependenciesFactory parameterDependenciesFactory;

        public ChannelRefModelParser(
            Func<XElement,
            IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher templateFetcher,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            Func<IParameterSetsModel> parameterSetsCreator,
            IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, templateFetcher)
        {
            // One parser instance is created here and shared by every Serialize and InternalParse
            // call on this object.
            this.parameterModelsParser = parameterModelsParserCreator(GenericParameterSetName);
            this.parameterSetsCreator = parameterSetsCreator;
            this.parameterDependenciesFactory = parameterDependenciesFactory;
        }

        public override EntityType Category => EntityType.ChannelRef;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            IChannelRefModel component = new ChannelRefModel(syndicationItem.Id);
            // InternalParse passes component.ParameterSetsModel to the parameter parser's Update,
            // so a new sets model is attached before Parse runs.
            component.ParameterSetsModel = this.parameterSetsCreator();
            this.Parse(component, syndicationItem);
            return component;
        }

        public override XNode Serialize(IServiceObject model)
        {
            IChannelRefModel channelRefModel = model as IChannelRefModel;

            // A null model and a model of another type both end here, since the as-cast yields
            // null for either.
            if (channelRefModel == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            IXmlInterpreter xmlInterpreter = this.BeginSerialize(model);
            xmlInterpreter.SetNode("IconId", channelRefModel.IconId);
            xmlInterpreter.SetNode("TypeUrn", channelRefModel.TypeUrn);
            xmlInterpreter.SetNode("ReferenceUrn", channelRefModel.ReferenceUrn);
            xmlInterpreter.SetNode("SmartIndex", channelRefModel.SmartIndex);
            xmlInterpreter.SetGenericNode("Enabled", channelRefModel.Enabled);
            xmlInterpreter.SetGenericNode("Visible", channelRefModel.Visible);
            // Dependencies are written as two nodes, the parameter and its conditions, which
            // InternalParse reads back and joins again through the factory's Create.
            xmlInterpreter.SetNode("DependencyParameter", this.parameterDependenciesFactory.GetParameter(channelRefModel.Dependencies));
            xmlInterpreter.SetNode("DependencyCondition", this.parameterDependenciesFactory.GetConditions(channelRefModel.Dependencies));

            IEnumerable<XElement> parameters;
            XElement parameterSet;

            // No parameter sets model is passed, and the parameter set element that comes back is
            // not used; only the parameter elements are written below.
            this.parameterModelsParser.Serialize(null, channelRefModel.Parameters, out parameterSet, out parameters);

            xmlInterpreter.SetNodeElements("Parameters", parameters);

            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            IChannelRefModel component = model as IChannelRefModel;
            // A model that is not a channel reference is left unchanged without an error.
            if (component != null)
            {
                component.IconId = xmlInterpreter.GetNodeValue("IconId");
                component.TypeUrn = xmlInterpreter.GetNodeValue("TypeUrn");
                component.ReferenceUrn = xmlInterpreter.GetNodeValue("ReferenceUrn");
                component.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
                component.Enabled = xmlInterpreter.GetCustomTypeValue<bool>("Enabled");
                component.Visible = xmlInterpreter.GetCustomTypeValue<bool>("Visible");
                component.Dependencies = this.parameterDependenciesFactory.Create(
                    xmlInterpreter.GetNodeValue("DependencyParameter"),
                    xmlInterpreter.GetNodeValue("DependencyCondition"));

                // Both the sets model and the parameter list are updated, from the ParameterSets
                // and Parameters nodes.
                this.parameterModelsParser.Update(
                    component.ParameterSetsModel,
                    component.Parameters,
                    xmlInterpreter.GetNode("ParameterSets"),
                    xmlInterpreter.GetNode("Parameters"));
            }
        }
    }
}
