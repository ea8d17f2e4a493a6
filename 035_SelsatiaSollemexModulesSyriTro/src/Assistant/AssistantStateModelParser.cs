/*
 * Converts assistant state entities between their XML form and the model. Create builds an empty
 * state for the syndication item's id through the injected factory and fills it through the base
 * Parse, which reaches InternalParse. Serialize writes the three values back as child nodes. Both
 * directions must use the same node names, ActiveStep, CurrentLevelId and SelectedItemId; renaming
 * one side breaks the round trip.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Universal.Types;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Follows standard design.")]
    internal class AssistantStateModelParser : EntityParserBase, IAssistantStateParser
    {
        /// <summary>
        /// Factory that makes an empty state for a given id. Create depends on it before any
        /// parsing happens.
        /// </summary>
        private readonly Func<IIdObject, IAssistantState> createAssistantState;

        public override EntityType Category { get; } = EntityType.AssistantState;

        public AssistantStateModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, Func<IIdObject, IAssistantState> createAssistantState, ITemplateFetcher templateFetcher = null)
            : base(xmlInterpreterCreator, templateFetcher)
        {
            this.createAssistantState = createAssistantState;
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var assistantState = this.createAssistantState(syndicationItem.Id);
            this.Parse(assistantState, syndicationItem);
            return assistantState;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // Serialize accepts only the concrete AssistantStateModel. A null model, or any other
            // type, throws ArgumentNullException.
            if (!(model is AssistantStateModel assistantState))
            {
                throw new ArgumentNullException(nameof(model));
            }

            // BeginSerialize supplies the interpreter. Its XmlFile is returned once all three
            // nodes have been set.
            var xmlInterpreter = this.BeginSerialize(model);

            xmlInterpreter.SetNode("ActiveStep", assistantState.ActiveStep);
            xmlInterpreter.SetNode("CurrentLevelId", assistantState.CurrentLevelId);
            xmlInterpreter.SetNode("SelectedItemId", assistantState.SelectedItemId);

            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // Parsing accepts any IAssistantState, not only the concrete model. A null model, or
            // any other type, throws InvalidOperationException.
            if (!(model is IAssistantState assistantState))
            {
                throw new InvalidOperationException("The assistantState model can not be null.");
            }

            // Each value is stored exactly as GetNodeValue returns it. What a missing node yields
            // is decided by the interpreter.
            assistantState.ActiveStep = xmlInterpreter.GetNodeValue("ActiveStep");
            assistantState.CurrentLevelId = xmlInterpreter.GetNodeValue("CurrentLevelId");
            assistantState.SelectedItemId = xmlInterpreter.GetNodeValue("SelectedItemId");
        }
    }
}
