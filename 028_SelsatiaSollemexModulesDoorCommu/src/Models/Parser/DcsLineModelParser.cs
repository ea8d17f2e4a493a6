/*
 * Converts DCS line zone models to and from XML on top of ZoneModelParser. CanExecute picks this
 * parser for elements whose Type is Zone and whose Subtype node exists and equals DcsLine. Create
 * builds a DcsLineModel from a syndication item's id and fills it through Parse. Serialize runs
 * the base zone serialization and returns the XML file of an interpreter wrapped around that
 * output, with the layout coming from the DcsLineTemplate resource.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Models.Parser
{
    public class DcsLineModelParser : ZoneModelParser
    {
        public DcsLineModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
                                       ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        public override XNode Serialize(IServiceObject model)
        {
            // A null model passes this cast and is then rejected by the null check, while a model
            // of another type fails at the cast itself.
            var dcsLine = (IDcsLineModel)model;
            if (dcsLine == null)
                throw new ArgumentNullException(nameof(model));

            // The as cast yields null if the base returns an XNode that is not an XElement.
            var xTemplate = base.Serialize(model) as XElement;
            return this.CreateXmlInterpreter(xTemplate).XmlFile;
        }

        public override bool CanExecute(XElement xml)
        {
            var xmlInterpreter = this.CreateXmlInterpreter(xml);

            // HasNode comes first so that, through the short circuit, the Subtype value is read
            // only when that node exists.
            return xmlInterpreter.HasNode("Subtype") &&
                   xmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type") == TypedElementTypeEnum.Zone &&
                   xmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype").Equals(TypedElementSubTypeEnum.DcsLine);
        }

        public override XElement GetXmlTemplate()
        {
            return XElement.Parse(SpecializedXmlTemplates.DcsLineTemplate);
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model is created with the item's id before Parse runs, so parsing fills an
            // object whose identity is already fixed.
            var dcsLineModel = new DcsLineModel(syndicationItem.Id);
            this.Parse(dcsLineModel, syndicationItem);
            return dcsLineModel;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            base.InternalParse(xmlInterpreter, model);

            if (!(model is IDcsLineModel))
                throw new ArgumentNullException(nameof(model));
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
        }
    }
}
