/*
 * Converts parameter sets to and from XML elements in the configuration namespace. Serialize
 * lazily yields one ParameterSet element per set, each holding one Parameter element per
 * parameter. UpdateParameters finds ParameterSet nodes through an interpreter built by the
 * injected factory. It maps each node to a ParameterSet and passes them all to Update at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Parameter
{
	public class ParameterSetsParser : IParameterSetsParser
	{
		private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

		public ParameterSetsParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
		{
			this.xmlInterpreterCreator = xmlInterpreterCreator;
		}

		public IEnumerable<XElement> Serialize(IParameterSets parameterSets)
		{
			foreach (var parameterSet in parameterSets)
			{
				// XElement skips null content, so a null key simply leaves out the Set attribute.
				yield return new XElement(XmlNamespace.Configuration + "ParameterSet",
					parameterSet.Key == null ? null : new XAttribute("Set", parameterSet.Key),
					SerializeParameters(parameterSet));
			}
		}

		public void UpdateParameters(IParameterSets parameterSets, XElement appSpecificParamterXml)
		{
			if (appSpecificParamterXml != null)
			{
				var parameterSetList = xmlInterpreterCreator(appSpecificParamterXml).GetNodes("ParameterSet").Select(CreateParamterSet);
				// ToArray runs the lazy mapping once, so every set is built before Update receives
				// them.
				parameterSets.Update(parameterSetList.ToArray());
			}
		}

		private IEnumerable<XElement> SerializeParameters(IEnumerable<IParameter> parameterSetParameters)
		{
			foreach (var parameter in parameterSetParameters)
			{
				yield return new XElement(XmlNamespace.Configuration + "Parameter",
					new XAttribute("Key", parameter.Key),
					parameter.Value == null ? null : new XAttribute("Value", parameter.Value));
			}
		}

		private IParameterSet CreateParamterSet(XElement xml)
		{
			// Casting a missing attribute to string yields null, so an absent Key, Value or Set
			// becomes null.
			return new ParameterSets.ParameterSet(xmlInterpreterCreator(xml).GetNodes("Parameter").Select(node => new ParameterSets.ParameterSet.Parameter
			{
				Key = (string)node.Attribute("Key"),
				Value = (string)node.Attribute("Value"),
			}))
			{
				Key = (string)xml.Attribute("Set")
			};
		}
	}
}
