/*
 * Handles remote alarm rules whose RuleType is Cms; these carry an AccountNumber on top of the
 * shared remote-alarm rule fields. CanExecute selects this parser by RuleType, and Create builds a
 * RemoteAlarmCmsRuleModel from the item's Id and fills it through Parse. InternalParse reads
 * AccountNumber before handing on to the base, and Serialize writes it onto the base output.
 * UpdateSpecificEvents turns the names in SelectedEvents into AlarmEventGroup values and rebuilds
 * the arm-away, arm-to-stay and disarm event lists from them.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules
{
    /// <summary>
    /// Specialized parser for <see cref="RemoteAlarmCmsRuleModel"/>
    /// </summary>
    public class RemoteAlarmCmsRuleModelParser : RemoteAlarmRuleModelParserBase
    {
        #region Constructor

        public RemoteAlarmCmsRuleModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        #endregion

        #region Overrides

        public override EntityType Category
        {
            get { return EntityType.AlarmSystemRule; }
        }

        /// <see cref="ParserBase.CanExecute"/>
        public override bool CanExecute(XElement content)
        {
            var xmlInterpreter = this.CreateXmlInterpreter(content);
            RemoteAlarmRuleTypeEnum ruleType = xmlInterpreter.GetCustomTypeValue<RemoteAlarmRuleTypeEnum>(XmlConstants.RuleType);
            // Only the Cms rule type gives true; every other RuleType value gives false.
            return ruleType == RemoteAlarmRuleTypeEnum.Cms;
        }

        /// <see cref="EntityParserBase.Create"/>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            RemoteAlarmCmsRuleModel ruleModel = new RemoteAlarmCmsRuleModel(syndicationItem.Id);
            this.Parse(ruleModel, syndicationItem);

            return ruleModel;
        }

        /// <see cref="ParserBase.Serialize"/>
        public override XNode Serialize(IServiceObject serviceObject)
        {
            RemoteAlarmCmsRuleModel ruleModel = serviceObject as RemoteAlarmCmsRuleModel;
            // A null model and a model of another type both end here, before the base serializer
            // is called.
            if (ruleModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            XElement serializedModel = base.Serialize(ruleModel) as XElement;
            IXmlInterpreter xmlInterpreter = this.CreateXmlInterpreter(serializedModel);

            // AccountNumber is written under the same XmlConstants.AccountNumber key that
            // InternalParse reads with GetNodeValue, so both sides must keep using that key.
            xmlInterpreter.SetNode(XmlConstants.AccountNumber, ruleModel.AccountNumber);
            
            return xmlInterpreter.XmlFile;
        }

        /// <see cref="ParserBase.GetXmlTemplate"/>
        public override XElement GetXmlTemplate()
        {
            return XElement.Parse(SpecializedXmlTemplates.AlarmSystemCmsRuleTemplate);
        }

        /// <see cref="ParserBase.InternalParse"/>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            RemoteAlarmCmsRuleModel rule = serviceObject as RemoteAlarmCmsRuleModel;
            // A null serviceObject also fails this is test, so it throws instead of reaching the
            // assignment below.
            if (!(serviceObject is RemoteAlarmCmsRuleModel))
            {
                throw new InvalidOperationException("The serviceObject must be a RuleModel.");
            }

            rule.AccountNumber = xmlInterpreter.GetNodeValue(XmlConstants.AccountNumber);

            base.InternalParse(xmlInterpreter, serviceObject);
        }

        /// <see cref="ParserBase.UpdateProperties"/>
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);

            RemoteAlarmCmsRuleModel ruleModel = model as RemoteAlarmCmsRuleModel;
            // Because of the as cast with ?., a model of another type gets only the base
            // notifications, with no exception.
            ruleModel?.RaisePropertyChanged(() => ruleModel.AccountNumber);
        }

        #endregion
        #region Setters

        /// <see cref="RemoteAlarmRuleModelParserBase.UpdateSpecificEvents"/>
        protected override void UpdateSpecificEvents(IServiceObject model)
        {
            IAlarmEventGroupHostModel alarmEventHostModel = model as IAlarmEventGroupHostModel;
            if (alarmEventHostModel != null)
            {
                // Walks every AlarmEventGroup member in declaration order and keeps those whose
                // name appears in SelectedEvents. Entries that match no member are dropped, and
                // the result follows enum order, not selection order: if SelectedEvents names the
                // third member and then the first, events holds the first and then the third.
                var events = Enum.GetValues(typeof(AlarmEventGroup)).Cast<AlarmEventGroup>().Where(groupEvent => alarmEventHostModel.SelectedEvents.Contains(groupEvent.ToString())).ToList();
                // Each of the three lists is replaced from the same filtered groups, passed to a
                // different factory method for its arming state. A model that is not an
                // IAlarmEventGroupHostModel is left untouched.
                alarmEventHostModel.ArmAwayEvents.Update(AlarmEventGroupFactory.GetCmsRuleEventsArmAway(events.ToArray()).ToList());
                alarmEventHostModel.ArmToStayEvents.Update(AlarmEventGroupFactory.GetCmsRuleEventsArmStay(events.ToArray()).ToList());
                alarmEventHostModel.DisarmEvents.Update(AlarmEventGroupFactory.GetCmsRuleEventsDisarm(events.ToArray()).ToList());
            }
        }

        #endregion
    }
}
