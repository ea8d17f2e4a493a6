/*
 * Maps a remote alarm rule target of type CmsGsm between its XML form and a
 * RemoteAlarmRuleTargetGsmModel, on top of the shared target parser it derives from. CanExecute
 * claims content whose TargetType node equals CmsGsm. The sibling parsers claim CmsIp,
 * CmsNoAlternative and CmsPstn, so each TargetType value selects one parser. Create builds the
 * model and hands it to the inherited Parse. InternalParse reads nine GSM nodes after the base
 * fields, Serialize writes the same nine nodes into the base output, and UpdateProperties raises a
 * change notification for each of them.
 */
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
    ///     The rule target gsm model parser.
    /// </summary>
    public class RemoteAlarmRuleTargetGsmModelParser : RemoteAlarmRuleTargetModelParser
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteAlarmRuleTargetGsmModelParser"/> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        /// The xml interpreter creator.
        /// </param>
        /// <param name="templateFetcher">
        /// The template fetcher.
        /// </param>
        public RemoteAlarmRuleTargetGsmModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        ///     The template resource.
        /// </summary>
        protected override string TemplateResource => SpecializedXmlTemplates.AlarmSystemRuleTargetGsmTemplate;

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
            this.CreateXmlInterpreter(content).GetCustomTypeValue<RemoteAlarmTargetType>("TargetType") == RemoteAlarmTargetType.CmsGsm;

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
            // The as-cast gives null both for a null model and for any other model type, so either
            // case throws here before the base serializer runs.
            var ruleTargetModel = model as RemoteAlarmRuleTargetGsmModel;
            if (ruleTargetModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            // The shared target nodes are serialized by the base first, and the result is cast to
            // XElement so a new interpreter can wrap it and add the GSM nodes.
            var xmlFile = base.Serialize(model) as XElement;
            var interpreter = this.CreateXmlInterpreter(xmlFile);

            // AlarmSystemRuleTargetGsmTemplate
            interpreter.SetNode("IpAddress", ruleTargetModel.IpAddress);
            // These node names must match the ones InternalParse reads, or a saved value is not
            // restored on the next parse. Text fields use SetNode, the two flags and
            // RoutineCallTime use SetGenericNode, and the interval enum uses SetCustomTypeNode.
            interpreter.SetNode("Port", ruleTargetModel.Port);
            interpreter.SetNode("AlternativePort", ruleTargetModel.AlternativePort);
            interpreter.SetGenericNode("AlternativeIpAddressActive", ruleTargetModel.AlternativeIpAddressActive);
            interpreter.SetNode("AlternativeIpAddress", ruleTargetModel.AlternativeIpAddress);
            // The flag and the key text are written independently, so CrypticalKey is stored
            // whether or not CrypticalKeyActive is set.
            interpreter.SetGenericNode("CrypticalKeyActive", ruleTargetModel.CrypticalKeyActive);
            interpreter.SetNode("CrypticalKey", ruleTargetModel.CrypticalKey);
            interpreter.SetCustomTypeNode("RoutineCallInterval", ruleTargetModel.RoutineCallInterval);
            interpreter.SetGenericNode("RoutineCallTime", ruleTargetModel.RoutineCallTime);

            return interpreter.XmlFile;
        }

        /// <summary>
        /// Builds an empty GSM model keyed by the syndication item's Id and passes both to the
        /// inherited Parse. This is the model type that InternalParse and Serialize insist on.
        /// </summary>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new RemoteAlarmRuleTargetGsmModel(syndicationItem.Id);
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
            // The type check comes before base.InternalParse, so a wrong model type throws before
            // any shared field is read into it.
            var ruleTargetGsmModel = model as RemoteAlarmRuleTargetGsmModel;
            if (ruleTargetGsmModel == null)
            {
                throw new InvalidOperationException("The rule target gsm model can not be null.");
            }

            base.InternalParse(xmlInterpreter, model);

            // Address, port and key values are taken as plain node text, while the flags, interval
            // and call time go through GetCustomTypeValue with their target type, mirroring the
            // setter kinds in Serialize.
            ruleTargetGsmModel.IpAddress = xmlInterpreter.GetNodeValue("IpAddress");
            ruleTargetGsmModel.Port = xmlInterpreter.GetNodeValue("Port");
            ruleTargetGsmModel.AlternativePort = xmlInterpreter.GetNodeValue("AlternativePort");
            ruleTargetGsmModel.AlternativeIpAddressActive =
                xmlInterpreter.GetCustomTypeValue<bool>("AlternativeIpAddressActive");
            ruleTargetGsmModel.AlternativeIpAddress = xmlInterpreter.GetNodeValue("AlternativeIpAddress");
            ruleTargetGsmModel.CrypticalKeyActive = xmlInterpreter.GetCustomTypeValue<bool>("CrypticalKeyActive");
            ruleTargetGsmModel.CrypticalKey = xmlInterpreter.GetNodeValue("CrypticalKey");
            ruleTargetGsmModel.RoutineCallInterval =
                xmlInterpreter.GetCustomTypeValue<RoutineCallIntervalType>("RoutineCallInterval");
            ruleTargetGsmModel.RoutineCallTime = xmlInterpreter.GetCustomTypeValue<TimeSpan>("RoutineCallTime");
        }

        /// <summary>
        ///     The update properties.
        /// </summary>
        /// <param name="model">
        ///     The model.
        /// </param>
        protected override void UpdateProperties(IServiceObject model)
        {
            // Base notifications run first. Through the null-conditional cast, a model of another
            // type gets only those notifications and no exception, unlike in Serialize and
            // InternalParse.
            base.UpdateProperties(model);

            var ruleTargetModel = model as RemoteAlarmRuleTargetGsmModel;

            // Raises one notification for each of the nine properties InternalParse assigns.
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.IpAddress);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.Port);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.AlternativePort);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.AlternativeIpAddressActive);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.AlternativeIpAddress);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.CrypticalKeyActive);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.CrypticalKey);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.RoutineCallInterval);
            ruleTargetModel?.NotifyProperty(() => ruleTargetModel.RoutineCallTime);
        }
    }
}
