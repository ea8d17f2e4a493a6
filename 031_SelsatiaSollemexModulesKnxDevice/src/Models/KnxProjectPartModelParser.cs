/*
 * Converts KNX project-part settings between XML and KnxProjectPartModel. CanExecute selects this
 * parser for content whose SystemType node is Knx. Create builds a model and fills it from the
 * syndication item; InternalParse reads the base fields before GroupAddressStyle. Serialize lets
 * the base class write its fields, then adds GroupAddressStyle to that same element.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Xml.Linq;
using Selsatia.Sollemex.NotTranslatedResources;

namespace Selsatia.Sollemex.Modules.KnxDevices.Models
{
    public class KnxProjectPartModelParser : ProjectPartModelParser 
    {
        public KnxProjectPartModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xgenFetcher)
            : base(xmlInterpreterCreator, xgenFetcher)
        {
        }

        public override bool CanExecute(XElement content)
        {
            var xmlInterpreter = CreateXmlInterpreter(content);
            // Any SystemType other than Knx makes this parser decline the content.
            var systemType = xmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType");
            return systemType == SystemTypeEnum.Knx;
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new KnxProjectPartModel(syndicationItem.Id);
            Parse(model, syndicationItem);

            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var elem = base.Serialize(model) as XElement;
            var xmlInterpreter = CreateXmlInterpreter(elem);
            // Throws InvalidCastException when the model does not implement
            // IKnxSystemSettingsModel.
            var castedModel = (IKnxSystemSettingsModel)model;

            xmlInterpreter.SetCustomTypeNode("GroupAddressStyle", castedModel.GroupAddressStyle);

            return xmlInterpreter.XmlFile;
        }

        public override XElement GetXmlTemplate()
        {
            // Parses a new element from the resource string on each call, so one caller's edits to
            // the result do not affect other callers.
            return XElement.Parse(SpecializedXmlTemplates.KnxProjectPartTemplate);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var castedModel = (IKnxSystemSettingsModel)model;

            base.InternalParse(xmlInterpreter, castedModel);

            castedModel.GroupAddressStyle = xmlInterpreter.GetCustomTypeValue<GroupAddressStyleEnum>("GroupAddressStyle");
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);

            // Needs the concrete KnxProjectPartModel, a narrower type than the interface the other
            // methods cast to.
            var castedModel = (KnxProjectPartModel)model;
            castedModel.NotifyProperty(() => castedModel.GroupAddressStyle);
        }
    }
}
