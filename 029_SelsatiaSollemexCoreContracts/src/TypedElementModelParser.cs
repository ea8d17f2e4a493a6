/*
 * Converts typed element models to and from XML. Serialize writes type, subtype, UI type, icon id
 * and smart index nodes, InternalParse reads the same nodes into a TypedElementModel, and
 * UpdateProperties raises change notifications for refreshed values. The category is fixed to
 * TypedElement.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
	public abstract class TypedElementModelParser : EntityParserBase
	{
		protected TypedElementModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
			ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher)
		{
		}

		public override EntityType Category => EntityType.TypedElement;

		public override XNode Serialize(IServiceObject model)
		{
			var xmlInterpreter = BeginSerialize(model);
			var valueObject = model as ITypedElementModel;

			xmlInterpreter.SetCustomTypeNode("Type", valueObject.Type);
			// The subtype node is named "Subtype" with a lower-case t, and InternalParse reads
			// that same name, so both must stay in step.
			xmlInterpreter.SetCustomTypeNode("Subtype", valueObject.SubType);
			xmlInterpreter.SetCustomTypeNode("UiType", valueObject.UiType);
			xmlInterpreter.SetNode("IconId", valueObject.IconId);
			xmlInterpreter.SetNode("SmartIndex", valueObject.SmartIndex);

			return xmlInterpreter.XmlFile;
		}

		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
		{
			var model = serviceObject as TypedElementModel;

			// Only TypedElementModel instances are accepted; any other object throws
			// ArgumentNullException.
			if (!(serviceObject is TypedElementModel))
			{
				throw new ArgumentNullException(nameof(serviceObject));
			}

			model.Type = xmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type");
			model.SubType = xmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype");
			model.UiType = xmlInterpreter.GetCustomTypeValue<UiTypeEnum>("UiType");
			// IconId and SmartIndex are read as plain text nodes, while the three enums go through
			// the custom type conversion.
			model.IconId = xmlInterpreter.GetNodeValue("IconId");
			model.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
		}

		protected override void UpdateProperties(IServiceObject serviceObject)
		{
			base.UpdateProperties(serviceObject);

			var model = (ITypedElementModel)serviceObject;
			// Notifies UiType, SubType, IconId and SmartIndex after the base update; Type is not
			// among them.
			model.NotifyProperty(() => model.UiType);
			model.NotifyProperty(() => model.SubType);
			model.NotifyProperty(() => model.IconId);
			model.NotifyProperty(() => model.SmartIndex);
		}
	}
}
