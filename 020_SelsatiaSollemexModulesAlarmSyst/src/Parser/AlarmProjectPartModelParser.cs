/*
 * Reads and writes the alarm-system project part, adding three flags (VdsConformity, SecurityGuard
 * and UseKnx) on top of the inherited project-part handling. CanExecute picks this parser when the
 * content's SystemType value is Alarm. Create builds an AlarmProjectPartModel already marked Alarm
 * and fills it through Parse. Serialize and InternalParse write and read the three flags under the
 * same XmlConstants keys, and UpdateProperties raises change notifications for them after the
 * inherited ones.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.NotTranslatedResources;
using System;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    /// <summary>
    /// Specialized parser for alarm system project parts.
    /// </summary>
    public class AlarmProjectPartModelParser : ProjectPartModelParser
    {
        public AlarmProjectPartModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        public override bool CanExecute(XElement content)
        {
            // Only the Alarm value of SystemType gives true; every other value gives false.
            return this.CreateXmlInterpreter(content).GetCustomTypeValue<SystemTypeEnum>("SystemType").Equals(SystemTypeEnum.Alarm);
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new AlarmProjectPartModel(syndicationItem.Id) { SystemType = SystemTypeEnum.Alarm };
            this.Parse(model, syndicationItem);

            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // The inherited output is reopened through an interpreter, so the three flags are
            // added to the same element that is returned.
            var projectPartModel = base.Serialize(model) as XElement;
            var xmlInterpreter = this.CreateXmlInterpreter(projectPartModel);

            // A model that does not implement IAlarmSystemSettingsModel throws
            // InvalidCastException here, after the inherited serialization has already run.
            IAlarmSystemSettingsModel alarmSystemSettingsModel = (IAlarmSystemSettingsModel)model;
            xmlInterpreter.SetGenericNode(XmlConstants.VdsConformity,         alarmSystemSettingsModel.VdsConformity);
            xmlInterpreter.SetGenericNode(XmlConstants.SecurityGuard,         alarmSystemSettingsModel.SecurityGuard);
            xmlInterpreter.SetGenericNode(XmlConstants.UseKnx,                alarmSystemSettingsModel.UseKnx); 

            return xmlInterpreter.XmlFile;
        }

        public override XElement GetXmlTemplate()
        {
            return XElement.Parse(SpecializedXmlTemplates.AlarmSystemProjectPartTemplate);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // The three flags are read before the inherited parse runs. A model of another type
            // throws InvalidCastException before any field is set.
            var alarmProjectPartModel = (IAlarmSystemSettingsModel)model;

            alarmProjectPartModel.VdsConformity = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.VdsConformity);
            alarmProjectPartModel.SecurityGuard = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.SecurityGuard);
            alarmProjectPartModel.UseKnx        = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.UseKnx);

            base.InternalParse(xmlInterpreter, (IServiceObject)alarmProjectPartModel);            
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
            // Base notifications are raised first; a model that is not an AlarmProjectPartModel
            // then throws InvalidCastException.
            AlarmProjectPartModel alarmProjectPartModel = (AlarmProjectPartModel)model;
            alarmProjectPartModel.RaisePropertyChanged(() => alarmProjectPartModel.VdsConformity);
            alarmProjectPartModel.RaisePropertyChanged(() => alarmProjectPartModel.SecurityGuard);
            alarmProjectPartModel.RaisePropertyChanged(() => alarmProjectPartModel.UseKnx);
        }
    }
}
