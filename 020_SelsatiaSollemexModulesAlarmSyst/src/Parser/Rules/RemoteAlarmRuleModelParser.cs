using System;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules
{
    /// <summary>
    /// The parser class for the <see cref="RemoteAlarmRuleModel"/>.
    /// </summary>
    public class RemoteAlarmRuleModelParser : EntityParserBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAlarmRuleModelParser"/> class.
        /// </summary>
        /// <param name="xmlInterpreter">
        /// XML interpreter decorator.
        /// </param>
        /// <param name="templateFetcher">
        /// The template Fetcher.
        /// </param>
        public RemoteAlarmRuleModelParser(XmlInterpreterFallbackDecorator xmlInterpreter, ITemplateFetcher templateFetcher)
            : base(xmlInterpreter, templateFetcher)
        {
        }

        protected override EntityType Category
        {
            get
            {
                return EntityType.RemoteAlarmRule;
            }
        }

        /// <summary>
        /// Specify if the parser can parse the give syndication item.
        /// </summary>
        /// <param name="syndicationItem">The syndication item which could be parsed.</param>
        /// <returns>Return true if the syndication item could be parsed, otherwise false.</returns>
        public override bool CanExecute(SyndicationItem syndicationItem)
        {
            // Checking the item means fully parsing it, so every check costs a complete Create.
            var remoteAlarmRuleModel = this.Create(syndicationItem) as RemoteAlarmRuleModel;
            // Only Custom rules are claimed by this parser, and items of other rule types are left
            // to other parsers.
            return remoteAlarmRuleModel != null && remoteAlarmRuleModel.RemoteAlarmRuleType.Equals(RemoteAlarmRuleTypeEnum.Custom);
        }

        /// <summary>
        /// Create a new instance of the remote alarm rule model.
        /// </summary>
        /// <param name="syndicationItem">The syndication item.</param>
        /// <returns>A instance of <see cref="RemoteAlarmRuleModel"/>.</returns>
        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            var remoteAlarmRule = new RemoteAlarmRuleModel(syndicationItem.CreateIdObject());
            this.Parse(remoteAlarmRule, syndicationItem);
            return remoteAlarmRule;
        }

        /// <summary>
        /// Serilaize the rule with his settings.
        /// </summary>
        /// <param name="model">The rule model.</param>
        /// <returns>A <see cref="XElement"/>.</returns>
        public override XElement Serialize(IServiceObject model)
        {
            var ruleModel = model as RemoteAlarmRuleModel;

            // Both a null model and a model of another type fail here.
            if (ruleModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            base.Serialize(model);
            this.XmlInterpreter.SetGenericNode("Priority", ruleModel.Priority);
            this.XmlInterpreter.SetCustomTypeNode("RuleType", ruleModel.RemoteAlarmRuleType);
            // Existing event nodes are removed first. Without this, every save would append
            // duplicates of the events already written.
            this.XmlInterpreter.RemoveNodesInsedeOfParent("SelectedEvents");
            // Each selected event becomes one Event child of SelectedEvents, in list order.
            this.XmlInterpreter.AddNodesWithValues("SelectedEvents", "Event", ruleModel.SelectedEvents.Select(e => e));

            return this.XmlInterpreter.XmlFile;
        }

        /// <summary>
        /// Parse the xml structure inside a syndication item to a <see cref="RemoteAlarmRuleModel"/>.
        /// </summary>
        /// <param name="serviceObject">The model.</param>
        protected override void InternalParse(IServiceObject serviceObject)
        {
            var ruleModel = serviceObject as RemoteAlarmRuleModel;
            if (ruleModel == null)
            {
                throw new InvalidOperationException("The serviceObject must be a RuleModel.");
            }

            ruleModel.Priority = this.XmlInterpreter.GetCustomTypeValue<int>("Priority");
            ruleModel.RemoteAlarmRuleType = this.XmlInterpreter.GetCustomTypeValue<RemoteAlarmRuleTypeEnum>("RuleType");
            // ToList takes a snapshot of the parsed events, so later edits to the model do not
            // touch the interpreter.
            ruleModel.SelectedEvents = this.XmlInterpreter.GetNodeValueCollectionOfParent("SelectedEvents", "Event").ToList();
        }

        /// <summary>
        /// Updates the properties.
        /// </summary>
        /// <param name="model">The rule model.</param>
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);

            var ruleModel = model as RemoteAlarmRuleModel;

            if (ruleModel != null)
            {
                // Priority and SelectedEvents are announced after a reparse. RemoteAlarmRuleType
                // is not included here.
                ruleModel.RaisePropertyChanged(() => ruleModel.Priority);
                ruleModel.RaisePropertyChanged(() => ruleModel.SelectedEvents);
            }
        }
    }
}
