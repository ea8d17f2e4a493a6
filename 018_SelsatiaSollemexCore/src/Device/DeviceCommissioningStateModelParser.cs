/*
 * Reads and writes a device commissioning state entity as XML, going through the XmlInterpreter
 * inherited from EntityParserBase. Create builds a DeviceCommissioningState for the item's id and
 * fills it through Parse, which reaches InternalParse. InternalParse merges the XML component
 * states into the model's existing collection rather than replacing it. Serialize writes the model
 * back and rebuilds the whole ComponentStates element from the model's collection.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Device
{
	public class DeviceCommissioningStateModelParser : EntityParserBase
	{
		public DeviceCommissioningStateModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher = null) : base(xmlInterpreterCreator, templateFetcher)
		{
		}

		public override EntityType Category => EntityType.DeviceCommissioningStateModel;

		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			DeviceCommissioningState model = new DeviceCommissioningState(syndicationItem.Id);
			Parse(model, syndicationItem);
			return model;
		}
		public override XNode Serialize(IServiceObject model)
		{
			IDeviceCommissioningState dcsm = model as IDeviceCommissioningState;
			// The as-cast gives null both for a null model and for a model of another type, so
			// either case throws ArgumentNullException.
			if (dcsm == default(IDeviceCommissioningState))
			{
				throw new ArgumentNullException(nameof(model));
			}
			// The base call runs before any device-specific node is set and its return value is
			// ignored; the result comes from XmlInterpreter.XmlFile.
			base.Serialize(model);
			XmlInterpreter.SetNode("DeviceId", dcsm.DeviceId);
			XElement newElement = new XElement(XmlNamespace.Configuration + "ComponentStates");
			if (dcsm.ComponentConfigurationStates != null)
			{
				foreach (IComponentConfigurationState element in dcsm.ComponentConfigurationStates)
				{
					newElement.Add(
						new XElement(XmlNamespace.Configuration + "ComponentState", 
							new XAttribute("Id", element.ComponentId), 
							new XAttribute("State", ((int?)element.ConfigurationResult.State).ToString()), 
							new XAttribute("Timestamp", (element.ConfigurationResult.Timestamp ?? DateTime.MinValue.ToString()) ?? string.Empty), 
							new XAttribute("SuccessConfigurationId", element.ConfigurationResult.SuccessConfigurationId ?? string.Empty)));
				}
			}
			// The rebuilt element replaces the existing ComponentStates node, so components
			// removed from the model disappear from the output.
			XmlInterpreter.GetNode("ComponentStates").ReplaceWith(newElement);
			return XmlInterpreter.XmlFile;
		}
		protected override void InternalParse(IServiceObject model)
		{
			IDeviceCommissioningState deviceCommissioningState = model as IDeviceCommissioningState;
			if (deviceCommissioningState == default(IDeviceCommissioningState))
			{
				throw new ArgumentNullException(nameof(model));
			}
			deviceCommissioningState.DeviceId = XmlInterpreter.GetNodeValue("DeviceId");
			// Descendants() returns every element nested under ComponentStates at any depth, and
			// each one becomes a component state.
			var newStates = XmlInterpreter.GetNode("ComponentStates").Descendants().Select(d =>
			{
				ComponentConfigurationState newState = new ComponentConfigurationState
				{
					ComponentId = d.Attribute("Id")?.Value
				};
				// The match ignores case; if parsing fails, the state keeps the default value set
				// by ComponentConfigurationState.
				if (Enum.TryParse(d.Attribute("State")?.Value, true, out ComponentStates state))
				{
					newState.ConfigurationResult.State = state;
				}
				newState.ConfigurationResult.Timestamp = d.Attribute("Timestamp")?.Value;
				newState.ConfigurationResult.SuccessConfigurationId = d.Attribute("SuccessConfigurationId")?.Value;
				return newState;
			})
			.ToList();
			// The loop runs over a snapshot copy because it removes items from the live
			// collection, and removing from the collection it enumerates would throw.
			foreach (IComponentConfigurationState existingState in deviceCommissioningState.ComponentConfigurationStates.ToList())
			{
				ComponentConfigurationState newState = newStates.FirstOrDefault(s => s.ComponentId.Equals(existingState.ComponentId));
				if (newState != default(ComponentConfigurationState))
				{
					existingState.ConfigurationResult.State = newState.ConfigurationResult.State;
					existingState.ConfigurationResult.Timestamp = newState.ConfigurationResult.Timestamp;
					existingState.ConfigurationResult.SuccessConfigurationId = newState.ConfigurationResult.SuccessConfigurationId;
				}
				else
				{
					deviceCommissioningState.ComponentConfigurationStates.Remove(existingState);
				}
			}

			// Adds only the parsed states whose ComponentId is not yet in the collection. Example:
			// existing {A, B} and XML {B, C} leave A removed, B updated in place and C added.
			newStates.Where(n => deviceCommissioningState.ComponentConfigurationStates.All(e => !e.ComponentId.Equals(n.ComponentId))).ToList().ForEach(deviceCommissioningState.ComponentConfigurationStates.Add);
		}
	}
}
