/*
 * Maps zone entries between syndication items and XML through the shared XmlInterpreter.
 * CanExecute accepts an XML element only when its Type and Subtype nodes both read as Zone, and it
 * points the interpreter at that element. Create builds a ZoneModel from the item's id and lets
 * the base Parse fill it. InternalParse reads the name, UI type, type and subtype from the
 * interpreter. Serialize writes the same three custom type nodes after the base class has
 * serialized the common part.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Model;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Zones
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
    using Selsatia.Sollemex.Core.Buildings.Models;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using System;
    using System.ServiceModel.Syndication;

    public class ZoneModelParser : TypedElementModelParser, IEntityParser
    {
        public ZoneModelParser(XmlInterpreterFallbackDecorator xmlInterpreter, ITemplateFetcher templateFetcher)
            : base(xmlInterpreter, templateFetcher)
        {
        }

        protected override EntityType Category
        {
            get
            {
                return EntityType.Zone;
            }
        }

        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            IZoneModel model = CreateModel(syndicationItem);
            Parse(model, syndicationItem);
            return model;
        }

        public override XElement Serialize(IServiceObject model)
        {
            IZoneModel zoneModel = model as IZoneModel;
            // A null model and a model that is not a zone both end here with
            // ArgumentNullException.
            if (zoneModel == null)
            {
                throw new ArgumentNullException("model");
            }

            base.Serialize(model);
            XmlInterpreter.SetCustomTypeNode("UiType", zoneModel.UiType);
            XmlInterpreter.SetCustomTypeNode("Type", zoneModel.Type);
            XmlInterpreter.SetCustomTypeNode("Subtype", zoneModel.SubType);

            // The value returned by base.Serialize is not used; the XML returned is the
            // interpreter's current XmlFile, now carrying the three zone nodes.
            return XmlInterpreter.XmlFile;
        }

        protected override bool CanExecute(XElement xml)
        {
            // Stores the element on the interpreter, so the reads below and later reads through
            // the interpreter see this XML.
            XmlInterpreter.XmlFile = xml;

            // Without a Type node the element is refused before any custom type value is read.
            if (!XmlInterpreter.HasNode("Type"))
            {
                return false;
            }

            bool correctUiType = XmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type").Equals(TypedElementTypeEnum.Zone);
            bool correctSubtype = XmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype").Equals(TypedElementSubTypeEnum.Zone);
            if (correctUiType)
            {
                return correctSubtype;
            }

            return false;
        }

        protected virtual IZoneModel CreateModel(SyndicationItem syndicationItem)
        {
            return new ZoneModel(syndicationItem.CreateIdObject());
        }

        protected override void InternalParse(IServiceObject model)
        {
            IZoneModel zoneModel = model as IZoneModel;

            if (zoneModel == null)
            {
                throw new InvalidOperationException("The user set model is null. Can't run the internal parse");
            }

            zoneModel.EntityName = this.XmlInterpreter.GetNodeValue("EntityName");
            zoneModel.UiType = this.XmlInterpreter.GetCustomTypeValue<UiTypeEnum>("UiType");
            zoneModel.Type = this.XmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type");
            zoneModel.SubType = this.XmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype");
            // Parsed zones always start visible; visibility is not read from the XML.
            zoneModel.IsVisible = true;
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            // The direct cast requires a ZoneModel; any other IZoneModel implementation throws
            // InvalidCastException.
            var zoneModel = (ZoneModel)model;

            zoneModel.NotifyProperty(() => zoneModel.EntityName);
            zoneModel.NotifyProperty(() => zoneModel.UiType);
        }
    }
}
