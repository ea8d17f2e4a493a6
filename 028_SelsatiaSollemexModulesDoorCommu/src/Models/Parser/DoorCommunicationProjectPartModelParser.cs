/*
 * Reads and writes the XML form of door communication project parts, adding the UseKnx flag to the
 * shared project part parser. Create builds a model fixed to the Dcs system type and fills it
 * through the base Parse. Serialize lets the base write the common nodes, then adds UseKnx.
 * InternalParse reads UseKnx and then defers to the base, and UpdateProperties raises UseKnx
 * change notification after the base ones.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.NotTranslatedResources;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Models.Parser
{
    public class DoorCommunicationProjectPartModelParser : ProjectPartModelParser
    {
        public DoorCommunicationProjectPartModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        /// Claims an XML element only when its SystemType value is Dcs, so
        /// other system types fall to other parsers.
        /// </summary>
        public override bool CanExecute(XElement content)
        {
            return CreateXmlInterpreter(content).GetCustomTypeValue<SystemTypeEnum>("SystemType")
                .Equals(SystemTypeEnum.Dcs);
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // SystemType is set to Dcs here, matching the value CanExecute requires, so a created
            // model carries the same type the parser claims.
            DoorCommunicationProjectPartModel doorCommunicationProjectPartModel =
                new DoorCommunicationProjectPartModel(syndicationItem.Id)
                {
                    SystemType = SystemTypeEnum.Dcs,
                };

            Parse(doorCommunicationProjectPartModel, syndicationItem);

            return doorCommunicationProjectPartModel;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // Base serialization writes the shared nodes first, and UseKnx is then added onto that
            // same element through a new interpreter.
            XElement doorCommunicationSystemElement = base.Serialize(model) as XElement;
            IXmlInterpreter doorCommunicationSystemXmlInterpreter = CreateXmlInterpreter(doorCommunicationSystemElement);
            // The cast requires model to implement the system settings contract; any other type
            // throws InvalidCastException.
            Contracts.Models.IDoorCommunicationSystemSettingsModel doorCommunicationSystemModel =
                (Contracts.Models.IDoorCommunicationSystemSettingsModel)model;
            
            doorCommunicationSystemXmlInterpreter.SetGenericNode("UseKnx",
                    doorCommunicationSystemModel.UseKnx);

            return doorCommunicationSystemXmlInterpreter.XmlFile;
        }

        public override XElement GetXmlTemplate()
        {
            // Each call parses the template string anew, so every caller gets its own element to
            // modify.
            return XElement.Parse(SpecializedXmlTemplates.DcsProjectPartTemplate);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            Contracts.Models.IDoorCommunicationSystemSettingsModel doorCommunicationSystemModel =
                (Contracts.Models.IDoorCommunicationSystemSettingsModel)model;
            
            // UseKnx is read before the base parse fills the shared properties from the same
            // interpreter.
            doorCommunicationSystemModel.UseKnx = xmlInterpreter.GetCustomTypeValue<bool>("UseKnx");
            base.InternalParse(xmlInterpreter, doorCommunicationSystemModel);
        }
        
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
            // Unlike the other overrides, this cast needs the concrete project part model, not
            // only the interface.
            DoorCommunicationProjectPartModel projectPartModel = (DoorCommunicationProjectPartModel)model;
            projectPartModel.RaisePropertyChanged(() => projectPartModel.UseKnx);
        }
    }
}
