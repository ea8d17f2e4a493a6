/*
 * Serializes a wireless smoke/heat detector once CanSerialize matches its single type URN.
 * Serialize yields a Smoke element with a fixed Profile of "0" plus the shared attributes the
 * general parser writes from the first channel. It then yields a translation element built from
 * the component's entity name and hardware id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
	public class SmokeHeatDetectorComponentParser : IComponentParser<IAlarmComponentModel>
	{
		private readonly IGeneralComponentParser generalComponentParser;

		public SmokeHeatDetectorComponentParser(IGeneralComponentParser generalComponentParser)
		{
			this.generalComponentParser = generalComponentParser;
		}

		public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
		{
			return alarmComponent.TypeUrn == "de.selsatia.schema.components.Alarm.Wireless.SmokeHeatDetector";
		}

		public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels,
			IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
		{
			// Profile is set at construction, so it comes before the shared attributes in the
			// element and does not come from any channel setting.
			var alarmComponentConfigurator = new XElement("Smoke", new XAttribute("Profile", "0"));

			this.generalComponentParser.SerializeGeneralAttributes(alarmComponentConfigurator, alarmComponent, associatedChannels.First());

			yield return alarmComponentConfigurator;

			var xTranslation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

			yield return xTranslation;
		}
	}
}
