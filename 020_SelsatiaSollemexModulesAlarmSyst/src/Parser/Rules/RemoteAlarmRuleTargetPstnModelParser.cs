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
    ///     The rule target PSTN model parser.
    /// </summary>
    public class RemoteAlarmRuleTargetPstnModelParser : RemoteAlarmRuleTargetModelParser
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteAlarmRuleTargetPstnModelParser"/> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        /// The xml interpreter creator.
        /// </param>
        /// <param name="templateFetcher">
        /// The template fetcher.
        /// </param>
        public RemoteAlarmRuleTargetPstnModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        ///     The template resource.
        /// </summary>
        protected override string TemplateResource => SpecializedXmlTemplates.AlarmSystemRuleTargetPstnTemplate;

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
            == RemoteAlarmTargetType.CmsPstn;

        /// <summary>
        ///     Serializes.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        /// <returns>
        ///     The <see cref="XNode" />.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        ///     The model can not be null.
        /// </exception>
        public override XNode Serialize(IServiceObject model)
        {
            // Null or a target model of another type is rejected before the base writes anything.
            var ruleTargetModel = model as RemoteAlarmRuleTargetPstnModel;
            if (ruleTargetModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            // The base writes the shared target values first; the phone values are then set on
            // that same element through a fresh interpreter.
            var xmlFile = base.Serialize(model) as XElement;
            var interpreter = this.CreateXmlInterpreter(xmlFile);

            // AlarmSystemRuleTargetPstnTemplate
            interpreter.SetNode("PhoneNumber", ruleTargetModel.PhoneNumber);
            // These node names are spelled without the final "e" of Alternative and must stay that
            // way, since InternalParse reads the same names.
            interpreter.SetGenericNode("AlternativPhoneActive", ruleTargetModel.AlternativePhoneNumberActive);
            interpreter.SetNode("AlternativPhoneNumber", ruleTargetModel.AlternativePhoneNumber);
            interpreter.SetCustomTypeNode("RoutineCallInterval", ruleTargetModel.RoutineCallInterval);
            interpreter.SetGenericNode("RoutineCallTime", ruleTargetModel.RoutineCallTime);

            return interpreter.XmlFile;
        }

        /// <summary>
        /// The new model takes the syndication item's id and is then filled from that item's
        /// content.
        /// </summary>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new RemoteAlarmRuleTargetPstnModel(syndicationItem.Id);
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
            var ruleTargetPstnModel = model as RemoteAlarmRuleTargetPstnModel;
            if (ruleTargetPstnModel == null)
            {
                // The message speaks of a GSM model, but this check is for the PSTN target model.
                throw new InvalidOperationException("The rule target gsm model can not be null.");
            }

            // The base parse runs first so the shared target values are in place before the phone
            // values are read.
            base.InternalParse(xmlInterpreter, model);

            ruleTargetPstnModel.PhoneNumber = xmlInterpreter.GetNodeValue("PhoneNumber");
            // The model property AlternativePhoneNumberActive is read from the node
            // AlternativPhoneActive; the two names differ.
            ruleTargetPstnModel.AlternativePhoneNumberActive =
                xmlInterpreter.GetCustomTypeValue<bool>("AlternativPhoneActive");
            ruleTargetPstnModel.AlternativePhoneNumber = xmlInterpreter.GetNodeValue("AlternativPhoneNumber");
            ruleTargetPstnModel.RoutineCallInterval =
                xmlInterpreter.GetCustomTypeValue<RoutineCallIntervalType>("RoutineCallInterval");
            ruleTargetPstnModel.RoutineCallTime = xmlInterpreter.GetCustomTypeValue<TimeSpan>("RoutineCallTime");
        }

        /// <summary>
        ///     The update properties.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);

            var ruleTargetModel = model as RemoteAlarmRuleTargetPstnModel;

            // Every value read in InternalParse is announced here, so a value added to the parse
            // also needs a line here.
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.PhoneNumber);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.AlternativePhoneNumberActive);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.AlternativePhoneNumber);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.RoutineCallInterval);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.RoutineCallTime);
        }
    }
}
