/*
 * Turns a syndication item into a component model and back into XML, adding a change id on top of
 * the fields the base parser handles. Create builds the model from the item's id and the inherited
 * parameter sets factory, then hands it to Parse. InternalParse checks the model type, lets the
 * base fill the shared fields, then reads the change id. Serialize works the same way in the other
 * direction: the base builds the element, a fresh interpreter wraps it, and the change id node is
 * added last.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Components
{
	public class ComponentModelParser : ComponentModelParserBase
	{
		public ComponentModelParser(
			Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
			ITemplateFetcher templateFetcher,
			Func<string, IParameterModelsParser> parameterModelsParserCreator,
			Func<IParameterSetsModel> parameterSetsCreator,
			ISlotDefinitionsModelParser slotDefinitionsModelParser)
			: base(xmlInterpreterCreator, templateFetcher, parameterModelsParserCreator, parameterSetsCreator, slotDefinitionsModelParser)
		{
		}

		public override EntityType Category => EntityType.Component;

		/// <summary>
		/// The model is created with an empty parameter sets factory and only then filled from the
		/// item's XML, so the returned object already carries the parsed values.
		/// </summary>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			IComponentModel model = new ComponentModel(syndicationItem.Id, ParameterSetsCreator);
			Parse(model, syndicationItem);
			return model;
		}

		public override XNode Serialize(IServiceObject model)
		{
			var componentModel = model as IComponentChangeId;
			// A model that does not implement IComponentChangeId is reported as
			// ArgumentNullException too, and nothing is serialized.
			if (componentModel == null) throw new ArgumentNullException(nameof(model));

			// The base output is cast to XElement so that a second interpreter can wrap the same
			// element and append the change id after the base fields.
			var xml = base.Serialize(model) as XElement;
			IXmlInterpreter interpreter = CreateXmlInterpreter(xml);
			SerializeConfigurationChangeTracking(interpreter, componentModel);

			return interpreter.XmlFile;
		}

		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
		{
			var componentModel = model as IComponentChangeId;
			if (componentModel == null) throw new ArgumentNullException(nameof(model));

			// The base fills the shared fields first, and it does so only for ComponentModelBase
			// instances; the change id is then read for any IComponentChangeId.
			base.InternalParse(xmlInterpreter, model);
			ParseConfigurationChangeTracking(xmlInterpreter, componentModel);
		}

		private void SerializeConfigurationChangeTracking(IXmlInterpreter xmlInterpreter, IComponentChangeId componentModel)
		{
			xmlInterpreter.SetNode("ObvobexChangeId", componentModel.ObvobexChangeId);
		}

		private void ParseConfigurationChangeTracking(IXmlInterpreter xmlInterpreter, IComponentChangeId componentModel)
		{
			// The id is read from under ConfigurationChangeTracking, while Serialize writes it
			// with SetNode("ObvobexChangeId") alone.
			componentModel.ObvobexChangeId = xmlInterpreter.GetNodeValue("ConfigurationChangeTracking", "ObvobexChangeId");
		}
	}
}
