/*
 * Maps the type, subtype and UI type of typed element models between the model objects and XML
 * custom type nodes. Serialize writes the base entity fields and then these three nodes.
 * InternalParse reads the nodes back as enum values. UpdateProperties raises change notifications
 * after the base update. The entity category is fixed to typed element models.
 */
namespace Selsatia.Sollemex.Core.Buildings.Models
{
    using System;
    using System.Linq.Expressions;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    public abstract class TypedElementModelParser : EntityParserBase
    {
        protected TypedElementModelParser(
            XmlInterpreterFallbackDecorator xmlInterpreter,
            ITemplateFetcher templateFetcher)
            : base(xmlInterpreter, templateFetcher)
        {
        }

        protected override EntityType Category => EntityType.TypedElementModel;

        public override XElement Serialize(IServiceObject model)
        {
            // The result is taken from XmlInterpreter.XmlFile after the three nodes are written.
            // The base call is there to fill the shared interpreter first, and its return value is
            // not used.
            base.Serialize(model);

            var typedElementModel = model as ITypedElementModel;

            XmlInterpreter.SetCustomTypeNode("Type", typedElementModel.Type);
            XmlInterpreter.SetCustomTypeNode("Subtype", typedElementModel.SubType);
            XmlInterpreter.SetCustomTypeNode("UiType", typedElementModel.UiType);

            return XmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IServiceObject serviceObject)
        {
            // Only the concrete TypedElementModel class can be parsed; any other object, or null,
            // raises ArgumentNullException.
            var typedElementModel = serviceObject as Model.TypedElementModel;
            if (typedElementModel == null)
            {
                throw new ArgumentNullException("serviceObject");
            }

            typedElementModel.Type = XmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type");
            typedElementModel.SubType = XmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype");
            typedElementModel.UiType = XmlInterpreter.GetCustomTypeValue<UiTypeEnum>("UiType");
        }

        protected override void UpdateProperties(IServiceObject serviceObject)
        {
            base.UpdateProperties(serviceObject);

            var model = serviceObject as ITypedElementModel;

            ((IObservableServiceObject)model).NotifyProperty(() => model.UiType);
            ((IObservableServiceObject)model).NotifyProperty(() => model.SubType);
        }
    }
}
