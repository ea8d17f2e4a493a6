/*
 * Converts ParameterSet XML elements to parameter set models and back, handing each single
 * parameter to the injected parameter parser. Parse reads the Set attribute as the set key and
 * builds a model from all Parameter and UnusedParameter children. Serialize writes only those
 * evaluated usages that belong to this set and whose Id the model holds. Update reconciles an
 * existing model with new XML: models whose Id is gone are removed, matching ones are updated in
 * place, and unknown entries are parsed and added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
	public class ParameterSetModelParser : IParameterSetModelParser
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterSetModelParser));
		
		private readonly IParameterModelParser parameterModelParser;

		public ParameterSetModelParser(IParameterModelParser parameterModelParser)
		{
			this.parameterModelParser = parameterModelParser;
		}
		
		public IParameterSetModel Parse(XElement parameterSetXml)
		{
			// Only the local name is compared, so a ParameterSet element in any namespace is
			// accepted; child elements are then looked up in the configuration namespace.
			if (parameterSetXml?.Name.LocalName.Equals("ParameterSet") == true)
			{
				XAttribute parameterSetName = parameterSetXml.Attribute("Set");
				
				if (parameterSetName != null && !string.IsNullOrWhiteSpace(parameterSetName.Value))
				{
					var parameterXmls = CollectParameterXmls(parameterSetXml)?.ToArray();

					if (parameterXmls != null)
					{
						return new ParameterSetModel(parameterSetName.Value,
							parameterXmls.Select(parameterModelParser.Parse)?.ToArray());
					}
				}
				
				// Reached when the Set attribute is missing or blank, after which null is
				// returned.
				Log.Error($"The parameter set '{parameterSetXml}' does not contain the necessary 'Set' attribute.");
			}
			
			return null;
		}

		public XElement Serialize(IParameterSetModel parameterSetModel,
			params IEvaluatedParameterUsage[] evaluatedParameter) => new XElement(
			XmlNamespace.Configuration + "ParameterSet", 
			new XAttribute("Set", parameterSetModel.Key),
			evaluatedParameter
				.Where(entry => entry.Set == parameterSetModel.Key && parameterSetModel.ContainsKey(entry.Id))
				.Select(entry => parameterModelParser.Serialize(entry.Model, entry.IsUnused)));

		public void Update(IParameterSetModel parameterSetModel, XElement parameterSetXml)
		{
			if (parameterSetXml?.Name.LocalName.Equals("ParameterSet") == true)
			{
				XAttribute parameterSetName = parameterSetXml.Attribute("Set");
				
				// A Set value that differs from the model key is logged like a missing attribute,
				// and the model is left unchanged.
				if (parameterSetName != null && parameterSetName.Value.Equals(parameterSetModel.Key))
				{
					var updatedEntries = CollectUpdateEntries(parameterSetXml);
					
					if (updatedEntries != null)
					{
						// Model Ids must be unique here, because ToDictionary throws on a
						// duplicate key.
						var existingEntries = parameterSetModel.ToDictionary(entry => entry.Id, entry => entry);
						
						var removedEntries = existingEntries?.Where(entry => !updatedEntries.ContainsKey(entry.Key))
							.Select(entry => entry.Value).ToArray();
						// Keyed by the existing model object so that each model is paired with its
						// new XML element.
						var updateEntries = updatedEntries.Where(entry => existingEntries.ContainsKey(entry.Key))
							.ToDictionary(entry => existingEntries[entry.Key], entry => entry.Value);
						var newEntries = updatedEntries.Where(entry => !existingEntries.ContainsKey(entry.Key))
							.Select(entry => entry.Value).ToArray();

						// Example: model Ids {a, b} and XML Ids {b, c} remove a, update b in place
						// and add a newly parsed c.
						removedEntries.ForEach(entry => parameterSetModel.Remove(entry));
						updateEntries.ForEach(entry => parameterModelParser.Update(entry.Key, entry.Value));
						newEntries.ForEach(entry => parameterSetModel.Add(parameterModelParser.Parse(entry)));
					}
					
					return;
				}
			}
			
			Log.Error($"The parameter set '{parameterSetXml}' does not contain the necessary 'Set' attribute.");
		}

		private IDictionary<string, XElement> CollectUpdateEntries(XElement parameterSetXml)
		{
			var result = new Dictionary<string, XElement>();
			// UnusedParameter elements are collected before Parameter elements.
			var values = parameterSetXml.Elements(XmlNamespace.Configuration + "Unused" + "Parameter")
				.Concat(parameterSetXml.Elements(XmlNamespace.Configuration + "Parameter")).ToArray();

			if (values != null)
			{
				foreach (XElement entry in values)
				{
					// Id is preferred over Key as the entry name; blank or repeated names are
					// logged and skipped, so when the same name appears under both element kinds,
					// the UnusedParameter entry wins.
					string key = entry.Attribute("Id")?.Value ?? entry.Attribute("Key")?.Value;
				
					if (!string.IsNullOrWhiteSpace(key) && !result.ContainsKey(key))
					{
						result.Add(key, entry);
					}
					else
					{
						Log.Error($"Parameter key '{key}' must unique and not be empty or white space(s).");
					}
				}
			}

			return result;
		}

		private IEnumerable<XElement> CollectParameterXmls(XElement parameterSetXml)
		{
			var unusedValueEntries = parameterSetXml.Elements(XmlNamespace.Configuration + "Unused" + "Parameter")
				.ToArray();
			var valueEntries = unusedValueEntries != null
				? parameterSetXml.Elements(XmlNamespace.Configuration + "Parameter").ToArray()
				: null;

			// Parameter elements come first and UnusedParameter elements follow, each group in
			// document order.
			return valueEntries?.Concat(unusedValueEntries) ?? new XElement[0];
		}
	}
}
