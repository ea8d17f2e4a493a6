/*
 * Maps the fields shared by all component models to and from XML through an IXmlInterpreter.
 * Serialize writes icon, type, index, system type, parameters, parameter sets, field handler,
 * installer notes and optional slot definitions into the interpreter started by BeginSerialize,
 * and InternalParse reads the same node names back. Parameter work goes to one parameter models
 * parser built in the constructor, and slot work goes to the injected slot definitions parser.
 * ParameterSetsCreator is kept so that derived parsers can create new models.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.Components
{
	public abstract class ComponentModelParserBase : EntityParserBase
	{
		/// <summary>
		/// Computed once per process from the IComponentModelBase type and used to build the
		/// parameter parser of every instance.
		/// </summary>
		private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IComponentModelBase));
		private readonly ISlotDefinitionsModelParser slotDefinitionsModelParser;
		private readonly IParameterModelsParser parameterModelsParser;

		protected ComponentModelParserBase(
			Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
			ITemplateFetcher templateFetcher,
			Func<string, IParameterModelsParser> parameterModelsParserCreator,
			Func<IParameterSetsModel> parameterSetsCreator,
			ISlotDefinitionsModelParser slotDefinitionsModelParser)
			: base(xmlInterpreterCreator, templateFetcher)
		{
			this.slotDefinitionsModelParser = slotDefinitionsModelParser;
			// The parameter parser is created once per parser instance and reused by every
			// Serialize and parse call.
			this.parameterModelsParser = parameterModelsParserCreator(GenericParameterSetName);
			this.ParameterSetsCreator = parameterSetsCreator;
		}

		protected Func<IParameterSetsModel> ParameterSetsCreator { get; }

		public override XNode Serialize(IServiceObject model)
		{
			var entity = model as IComponentModelBase;
			if(entity == null) throw new ArgumentNullException(nameof(model));

			IXmlInterpreter interpreter = BeginSerialize(model);

			interpreter.SetNode("IconId", entity.IconId);
			interpreter.SetNode("TypeUrn", entity.TypeUrn);
			interpreter.SetNode("SmartIndex", entity.SmartIndex);
			interpreter.SetCustomTypeNode("SystemType", entity.SystemType);
			// The parameter parser returns one parameter set element plus separate parameter
			// elements. Only the children of the set element are stored under ParameterSets, so
			// its wrapper element is not written.
			parameterModelsParser.Serialize(entity.ParameterSetsModel, entity.Parameters, out XElement parameterSetXmlElement, out IEnumerable<XElement> parameterXmlElements);
			interpreter.SetNodeElements("Parameters", parameterXmlElements);
			interpreter.SetNodeElements("ParameterSets", parameterSetXmlElement.Elements());
			interpreter.SetNode("FieldHandlerName", entity.FieldHandlerName);
			// Null installer notes are written as an empty node rather than skipped.
			interpreter.SetNode("InstallerNotes", entity.InstallerNotes ?? string.Empty);
			// SlotsDefinitionsComposite is written only when the model has slot definitions and
			// the slot parser returns an element; otherwise the node is absent.
			if (entity.SlotDefinitions != null)
			{
				var slotDefinitionsElement = slotDefinitionsModelParser.Serialize(entity.SlotDefinitions);
				if (slotDefinitionsElement != null)
				{
					interpreter.SetNodeElements("SlotsDefinitionsComposite", new[] { slotDefinitionsElement });
				}
			}

			return interpreter.XmlFile;
		}

		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
		{
			// Models that do not derive from ComponentModelBase are left untouched without an
			// error, unlike Serialize, which throws for a wrong type.
			if (model is ComponentModelBase entity)
			{
				entity.IconId = xmlInterpreter.GetNodeValue("IconId");
				entity.TypeUrn = xmlInterpreter.GetNodeValue("TypeUrn");
				entity.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
				entity.SystemType = xmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType");

				XElement parameterSetElement = xmlInterpreter.GetNode("ParameterSets");
				XElement parameterElement = xmlInterpreter.GetNode("Parameters");
				// The model's own parameter sets model and parameter collection are passed
				// together with both XML nodes, so the parameter parser fills them directly.
				parameterModelsParser.Update(entity.ParameterSetsModel, entity.Parameters, parameterSetElement, parameterElement);

				var slotDefinitionsComposite = xmlInterpreter.GetNode("SlotsDefinitionsComposite");
				if (slotDefinitionsComposite != null && slotDefinitionsComposite.HasElements)
				{
					// Only the first child node is used, and only if it is an element; a composite
					// whose first node is a comment or text updates nothing.
					if (slotDefinitionsComposite.FirstNode is XElement slotDefinitionsElement)
					{
						slotDefinitionsModelParser.Update(entity, slotDefinitionsElement);
					}
				}
				entity.InstallerNotes = xmlInterpreter.GetNodeValue("InstallerNotes");
				entity.FieldHandlerName = xmlInterpreter.GetNodeValue("FieldHandlerName");
			}
		}
	}
}
