namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules
{
    using System;
    using System.Xml.Linq;

    using Contracts;
    using Contracts.Types;
    using Core.Contracts;
    using ConfigurationServiceClient.Contracts;
    using Model.Rules;
    using Universal;
    using Universal.Types;

    /// <summary>
    ///     The rule model parser base.
    /// </summary>
    public abstract class RemoteAlarmRuleModelParserBase : EntityParserBase
    {
        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteAlarmRuleModelParserBase" /> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        ///     The xml interpreter creator.
        /// </param>
        /// <param name="templateFetcher">
        ///     The template fetcher.
        /// </param>
        protected RemoteAlarmRuleModelParserBase(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the category.
        /// </summary>
        public override EntityType Category => EntityType.AlarmSystemRule;

        #endregion

        #region Public Methods and Operators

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
            // The parser handles only custom rule models; any other service object, or null, is
            // rejected before any XML is written.
            var ruleModel = model as RemoteAlarmCustomRuleModel;
            if (ruleModel == null)
            {
                throw new InvalidOperationException("ruleModel");
            }

            var xmlInterpreter = this.BeginSerialize(model);

            xmlInterpreter.SetGenericNode("Priority", ruleModel.Priority);

            xmlInterpreter.SetCustomTypeNode("RuleType", ruleModel.RemoteAlarmRuleType);

            // Runs before the lists are written so that whatever the subclass changes in the event
            // lists is what ends up in the XML.
            this.UpdateSpecificEvents(model);

            // Each event list is stored as one node whose items are joined by a single space, and
            // InternalParse splits on that same character, so both sides must change together.
            xmlInterpreter.SetListToNode("SelectedEvents", ' ', ruleModel.SelectedEvents);
            xmlInterpreter.SetListToNode("ArmAwayEvents", ' ', ruleModel.ArmAwayEvents);
            xmlInterpreter.SetListToNode("ArmToStayEvents", ' ', ruleModel.ArmToStayEvents);
            xmlInterpreter.SetListToNode("DisarmEvents", ' ', ruleModel.DisarmEvents);

            return xmlInterpreter.XmlFile;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the specific events.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        protected abstract void UpdateSpecificEvents(IServiceObject model);

        /// <summary>
        ///     Internal parse.
        /// </summary>
        /// <param name="xmlInterpreter">
        ///     The xml interpreter.
        /// </param>
        /// <param name="serviceObject">
        ///     The model.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// </exception>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var model = serviceObject as RemoteAlarmCustomRuleModel;
            if (model == null)
            {
                throw new InvalidOperationException("serviceObject");
            }

            // Priority is written with SetGenericNode but read back as a custom type value of int,
            // so the two calls have to agree on the text form of the number.
            model.Priority = xmlInterpreter.GetCustomTypeValue<int>("Priority");

            model.RemoteAlarmRuleType = xmlInterpreter.GetCustomTypeValue<RemoteAlarmRuleTypeEnum>("RuleType");

            // Update is called on the existing collections rather than assigning new ones, so
            // anything bound to these lists keeps the same instances.
            model.SelectedEvents.Update(xmlInterpreter.GetListFromNode("SelectedEvents", ' '));
            model.ArmAwayEvents.Update(xmlInterpreter.GetListFromNode("ArmAwayEvents", ' '));
            model.ArmToStayEvents.Update(xmlInterpreter.GetListFromNode("ArmToStayEvents", ' '));
            model.DisarmEvents.Update(xmlInterpreter.GetListFromNode("DisarmEvents", ' '));
        }

        /// <summary>
        ///     The update properties.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        protected override void UpdateProperties(IServiceObject model)
        {
            // Base notifications go first; only Priority and SelectedEvents are announced here, so
            // bindings to the other event lists or the rule type get no change notice from this
            // method.
            base.UpdateProperties(model);

            // A model of another type simply gets no extra notifications here instead of an
            // exception.
            var ruleModel = model as RemoteAlarmCustomRuleModel;

            ruleModel?.RaisePropertyChanged(() => ruleModel.Priority);
            ruleModel?.RaisePropertyChanged(() => ruleModel.SelectedEvents);
        }

        #endregion
    }
}
