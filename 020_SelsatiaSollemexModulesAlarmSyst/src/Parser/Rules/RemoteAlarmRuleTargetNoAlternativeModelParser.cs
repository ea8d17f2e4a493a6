namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules
{
    using System;
    using System.Xml.Linq;

    using Contracts.Types;
    using Model.Rules;
    using Core.Contracts;
    using ConfigurationServiceClient.Contracts;
    using Sollemex.NotTranslatedResources;

    /// <summary>
    ///     The remote alarm rule target no alternative parser.
    /// </summary>
    public class RemoteAlarmRuleTargetNoAlternativeModelParser : RemoteAlarmRuleTargetModelParser
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteAlarmRuleTargetNoAlternativeModelParser"/> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        /// The xml interpreter creator.
        /// </param>
        /// <param name="templateFetcher">
        /// The template fetcher.
        /// </param>
        public RemoteAlarmRuleTargetNoAlternativeModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        ///     The template resource.
        /// </summary>
        protected override string TemplateResource => SpecializedXmlTemplates.AlarmSystemRuleTargetNoAlternativeTemplate;

        /// <summary>
        ///     The can execute.
        /// </summary>
        /// <param name="content">
        ///     The xml.
        /// </param>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        public override bool CanExecute(XElement content) =>
            this.CreateXmlInterpreter(content).GetCustomTypeValue<RemoteAlarmTargetType>("TargetType")
            == RemoteAlarmTargetType.CmsNoAlternative;

        /// <summary>
        ///     The serialize.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <returns>
        ///     The <see cref="XNode" />.
        /// </returns>
        public override XNode Serialize(IServiceObject model)
        {
            // The type check still matters with no own values, since the base would otherwise
            // write a model of another target type.
            var ruleTargetModel = model as RemoteAlarmRuleTargetNoAlternativeModel;
            if (ruleTargetModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            // All content comes from the base; the new interpreter adds nothing and only hands
            // back the element.
            var xmlFile = base.Serialize(model) as XElement;
            var interpreter = this.CreateXmlInterpreter(xmlFile);

            // AlarmSystemRuleTargetNoAlternativeTemplate contains no additional own values (yet).
            return interpreter.XmlFile;
        }

        /// <summary>
        /// The new model takes the syndication item's id and is then filled from that item's
        /// content.
        /// </summary>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new RemoteAlarmRuleTargetNoAlternativeModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        /// <summary>
        ///     The internal parse.
        /// </summary>
        /// <param name="xmlInterpreter">
        ///     The xml interpreter.
        /// </param>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// </exception>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var ruleTargetNoAlternativeModel = model as RemoteAlarmRuleTargetNoAlternativeModel;
            if (ruleTargetNoAlternativeModel == null)
            {
                throw new InvalidOperationException("The rule target no alternative model can not be null.");
            }

            // Only the shared target values are read; there is no UpdateProperties override, so
            // only the base notifications are raised.
            base.InternalParse(xmlInterpreter, model);

            // AlarmSystemRuleTargetNoAlternativeTemplate contains no additional own values (yet).
        }
    }
}
