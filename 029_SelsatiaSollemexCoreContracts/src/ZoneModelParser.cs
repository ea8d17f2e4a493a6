/*
 * Turns syndication items into zone models and zone models back into XML, and accepts only XML
 * that describes a zone collection. Create builds the model through the overridable CreateModel
 * and fills it via Parse. InternalParse reads UiType, Type and Subtype on top of the base parse,
 * and Serialize writes those same three nodes onto the base XML, so both directions use the same
 * node names.
 */
using Selsatia.Sollemex.Core.Contracts.Functions;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class ZoneModelParser : TypedElementModelParser, IEntityParser
    {
        public ZoneModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        /// Reports the entity type this parser handles.
        /// </summary>
        public override EntityType Category { get { return EntityType.Zone; } }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            IZoneModel model = CreateModel(syndicationItem);
            Parse(model, syndicationItem);
            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            IZoneModel zoneModel = model as IZoneModel;
            // Anything that is not an IZoneModel, null included, is rejected with
            // ArgumentNullException.
            if (zoneModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // The base writes the common element parts; the interpreter then adds the
            // zone-specific type nodes to that element, and its XmlFile is returned.
            XElement xml = base.Serialize(model) as XElement;
            IXmlInterpreter xmlInterpreter = CreateXmlInterpreter(xml);
            xmlInterpreter.SetCustomTypeNode("UiType", zoneModel.UiType);
            xmlInterpreter.SetCustomTypeNode("Type", zoneModel.Type);
            xmlInterpreter.SetCustomTypeNode("Subtype", zoneModel.SubType);

            return xmlInterpreter.XmlFile;
        }

        public override bool CanExecute(XElement xml)
        {
            IXmlInterpreter xmlInterpreter = CreateXmlInterpreter(xml);
            // Without a Type node the element cannot be a zone, so it is declined before any value
            // is read.
            if (!xmlInterpreter.HasNode("Type"))
            {
                return false;
            }

            bool givenTypeIsZone = xmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type").Equals(TypedElementTypeEnum.Zone);
            bool isCollection = xmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype").Equals(TypedElementSubTypeEnum.Collection);
            // Both conditions must hold (the project's zone collection); a zone with any other subtype is left to another parser.
            return givenTypeIsZone && isCollection;
        }

        protected virtual IZoneModel CreateModel(SimpleSyndicationItem syndicationItem)
        {
            // Overridable so a subclass can supply another IZoneModel; the new model carries only
            // the item id until it is parsed.
            return new ZoneModel(syndicationItem.Id);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // Base fields are parsed before the type check, so a model of the wrong type fails
            // only after the base parse has run.
            base.InternalParse(xmlInterpreter, model);
            if (!(model is IZoneModel zoneModel))
            {
                throw new InvalidOperationException("The user set model is null. Can't run the internal parse");
            }

            zoneModel.UiType = xmlInterpreter.GetCustomTypeValue<UiTypeEnum>("UiType");
            zoneModel.Type = xmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type");
            zoneModel.SubType = xmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype");
            // Every parsed zone starts visible; visibility is not read from the XML.
            zoneModel.IsVisible = true;
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
            // A direct cast, so a model that is not a ZoneModel throws InvalidCastException here.
            ZoneModel zoneModel = (ZoneModel)model;
            zoneModel.NotifyProperty(() => zoneModel.EntityName);
            zoneModel.NotifyProperty(() => zoneModel.UiType);
        }
    }
}
