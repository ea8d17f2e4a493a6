/*
 * Turns location entries into LocationModel objects and back. CanExecute picks out XML whose Type
 * is Location, and Create builds a model from an item's id and parses it. InternalParse fills the
 * base fields first, then the UI type fallback, then the tile size, while Serialize adds a
 * Tilesize node to the base output.
 */
namespace Selsatia.Sollemex.Core.Buildings.Models
{
	using System;
	using System.Xml.Linq;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Buildings;
	using Selsatia.Sollemex.Universal.Converter;
	using Selsatia.Sollemex.Universal.Types;

	public class LocationModelParser : TypedElementModelParser, IEntityParser
	{
		private readonly TypedElementSubTypeEnumConverter subTypeEnumConverter = new TypedElementSubTypeEnumConverter();
		private readonly UiTypeEnumConverter typeEnumConverter = new UiTypeEnumConverter();

		public LocationModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator)
			: base(xmlInterpreterCreator, xmlGenerator)
		{
		}

		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			var serviceObject = new LocationModel(syndicationItem.Id);

			this.Parse(serviceObject, syndicationItem);

			return serviceObject;
		}

		public override XNode Serialize(IServiceObject model)
		{
			// Anything that is not an ILocationModel, null included, ends in an
			// ArgumentNullException here.
			if (!(model is ILocationModel locationModel))
			{
				throw new ArgumentNullException(nameof(model));
			}

			// The base output is wrapped in a new interpreter so the Tilesize node can be written
			// into it, and the interpreter's XmlFile is what gets returned.
			XElement originalNode = base.Serialize(model) as XElement;
			IXmlInterpreter xmlInterpreter = CreateXmlInterpreter(originalNode);
			xmlInterpreter.SetGenericNode("Tilesize", locationModel.Tilesize);

			return xmlInterpreter.XmlFile;
		}

		public override bool CanExecute(XElement xml)
		{
			IXmlInterpreter xmlInterpreter = CreateXmlInterpreter(xml);

			// Checking for the node first means XML without a Type is rejected with false instead
			// of reaching the typed read.
			if (!xmlInterpreter.HasNode("Type"))
			{
				return false;
			}

			return xmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type") == TypedElementTypeEnum.Location;
		}

		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
		{
			if (!(serviceObject is LocationModel locationModel))
			{
				throw new ArgumentNullException(nameof(serviceObject));
			}

			base.InternalParse(xmlInterpreter, locationModel);

			// A parsed UI type of NoSubType is replaced by one derived from the sub type, by turning
			// the sub type into its string and reading that back as a UI type. This only works
			// where both enums share a name.
			if (locationModel.UiType.Equals(UiTypeEnum.NoSubType))
			{
				locationModel.UiType = this.GetUiTypeFromSubType(locationModel.SubType);
			}

			locationModel.Tilesize = xmlInterpreter.GetCustomTypeValue<int>("Tilesize");
		}

		protected override void UpdateProperties(IServiceObject serviceObject)
		{
			base.UpdateProperties(serviceObject);

			ILocationModel model = (ILocationModel)serviceObject;
			// Raises a change notification for Tilesize after the base has notified its own
			// properties.
			model.NotifyProperty(() => model.Tilesize);
		}

		/// <summary>
		/// Works through the string form: the sub type converter's string for the value is handed
		/// to the UI type converter, and that result is cast to UiTypeEnum.
		/// </summary>
		private UiTypeEnum GetUiTypeFromSubType(TypedElementSubTypeEnum subType) => (UiTypeEnum)this.typeEnumConverter.ConvertFrom(this.subTypeEnumConverter.ConvertToString(subType));
	}
}
