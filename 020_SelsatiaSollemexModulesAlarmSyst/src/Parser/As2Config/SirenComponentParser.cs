/*
 * Writes wireless indoor and outdoor sirens as Siren elements. Serialize materializes the channels
 * once, takes the first for the shared attributes, and adds a fixed Loudness. It then branches on
 * the component's runtime type. Outdoor sirens get arming actions from the parent sub-device and
 * the power flag from their channel, and any other siren gets fixed OFF/false values. A
 * translation element follows, and both are yielded lazily.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
	public class SirenComponentParser : IComponentParser<IAlarmComponentModel>
	{
		private readonly IGeneralComponentParser generalComponentParser;
		/// <summary>
		/// These are the two siren URNs that CanSerialize accepts; both lead to the same Siren
		/// element.
		/// </summary>
		private readonly string[] componentTypeUrns = new[]
			{ "de.selsatia.schema.components.Alarm.Wireless.SirenIndoor", "de.selsatia.schema.components.Alarm.Wireless.SirenOutdoor" };

		public SirenComponentParser(IGeneralComponentParser generalComponentParser)
		{
			this.generalComponentParser = generalComponentParser;
		}

		public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
		{
			return this.componentTypeUrns.Any(typeUrn => typeUrn == alarmComponent.TypeUrn);
		}

		public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels,
			IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
		{
			// Reusing an existing list, or copying the sequence once, avoids enumerating it again
			// when First is called a second time below.
			var associatedChannelsList = associatedChannels as IList<IChannelModel> ?? associatedChannels.ToList();

			var associatedChannel = associatedChannelsList.First();

			var alarmComponentConfigurator = new XElement("Siren");

			this.generalComponentParser.SerializeGeneralAttributes(alarmComponentConfigurator, alarmComponent, associatedChannel);

			alarmComponentConfigurator.Add(new XAttribute("Loudness", "4"));

			// A null first channel skips both branches, leaving only the shared attributes and
			// Loudness on the element.
			if (associatedChannel != null)
			{
				// This is an exact type comparison, so a subclass of
				// SirenOutdoorWirelessComponentModel takes the indoor branch.
				if (alarmComponent.GetType() == typeof(SirenOutdoorWirelessComponentModel))
				{
					var channel = (ISirenOutdoorWirelessChannelModel)associatedChannelsList.First();

					var attachedToPowerSupply = channel.AttachedToPowerSupply;

					// One value drives both the arming and disarming actions. With the parent's
					// optical confirmation on, both are "LED"; otherwise both are "OFF".
					var actionOnArmingAndDisarming = parent.AlertingOutDoorSireneOpticalConfirmation ? "LED" : "OFF";

					alarmComponentConfigurator.Add(new XAttribute("ActionOnArming", actionOnArmingAndDisarming));
					alarmComponentConfigurator.Add(new XAttribute("ActionOnDisarming", actionOnArmingAndDisarming));
					alarmComponentConfigurator.Add(new XAttribute("IsACPowered", XmlConvert.ToString(attachedToPowerSupply)));
					alarmComponentConfigurator.Add(new XAttribute("IsGlobal", false));
				}
				else
				{
					alarmComponentConfigurator.Add(new XAttribute("ActionOnArming", "OFF"));
					alarmComponentConfigurator.Add(new XAttribute("ActionOnDisarming", "OFF"));
					alarmComponentConfigurator.Add(new XAttribute("IsACPowered", false));
					alarmComponentConfigurator.Add(new XAttribute("IsGlobal", false));
				}
			}

			yield return alarmComponentConfigurator;

			var xTranslation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

			yield return xTranslation;
		}
	}
}
