using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.NotTranslatedResources;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    public class AlarmSystemProjectPartModelParser : ProjectPartModelParser
    {
        public AlarmSystemProjectPartModelParser(IXmlInterpreter xmlInterpreter, ITemplateFetcher templateFetcher)
            : base(xmlInterpreter, templateFetcher)
        {
        }

        public override bool CanExecute(XElement content)
        {
            // Side effect: later reads go to this element, so the interpreter holds it after this
            // check, whether or not it returns true.
            XmlInterpreter.XmlFile = content;
            return XmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType").Equals(SystemTypeEnum.AlarmSystem);
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // SystemType is set to the value CanExecute checks for.
            var model = new AlarmSystemProjectPartModel(syndicationItem.Id) {SystemType = SystemTypeEnum.AlarmSystem};

            Parse(model, syndicationItem);

            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // The base result is discarded; the three nodes below go into XmlInterpreter.XmlFile,
            // which is what is returned.
            base.Serialize(model);

            var alarmSystemProjectPartModel = (IAlarmSystemProjectPartModel) model;

            XmlInterpreter.SetGenericNode("VdsConformity", alarmSystemProjectPartModel.VdsConformity);
            XmlInterpreter.SetGenericNode("SecurityGuard", alarmSystemProjectPartModel.SecurityGuard);
            XmlInterpreter.SetGenericNode("UseKnx", alarmSystemProjectPartModel.UseKnx);

            return XmlInterpreter.XmlFile;
        }

        public override XElement GetXmlTemplate()
        {
            // Parses a new element on each call, so callers can change it freely.
            return XElement.Parse(SpecializedXmlTemplates.AlarmSystemProjectPartTemplate);
        }

        protected override void InternalParse(IServiceObject model)
        {
            var alarmSystemProjectPartModel = (IAlarmSystemProjectPartModel) model;

            alarmSystemProjectPartModel.VdsConformity = XmlInterpreter.GetCustomTypeValue<bool>("VdsConformity");
            alarmSystemProjectPartModel.SecurityGuard = XmlInterpreter.GetCustomTypeValue<bool>("SecurityGuard");
            alarmSystemProjectPartModel.UseKnx = XmlInterpreter.GetCustomTypeValue<bool>("UseKnx");

            base.InternalParse(alarmSystemProjectPartModel);
        }

        /// <summary>
        /// The viewmodel listens to property change events through ModelBase.RaisePropertyChanged.
        /// The parser parses the model through model members directly.Thus, in order that the view notice
        /// the changes in the model triggered through the parser, the method UpdateProperties is used.
        /// UpdateProperties is called when Parse is called and writes every value of the properties
        /// of the model again. Thus, the model notices this change and calls RaisePropertyChanged which
        /// notices the ViewModel.
        /// </summary>
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);

            // Casts to the concrete class, not the interface, so another
            // IAlarmSystemProjectPartModel implementation throws here.
            var alarmSystemProjectPartModel = (AlarmSystemProjectPartModel) model;

            // Each setting read in InternalParse and written in Serialize needs a matching
            // notification here, or the view keeps showing the old value.
            alarmSystemProjectPartModel.RaisePropertyChanged(() => alarmSystemProjectPartModel.VdsConformity);
            alarmSystemProjectPartModel.RaisePropertyChanged(() => alarmSystemProjectPartModel.SecurityGuard);
            alarmSystemProjectPartModel.RaisePropertyChanged(() => alarmSystemProjectPartModel.UseKnx);
        }
    }
}
