/*
 * Serializes a wireless technical contact. Serialize casts the first channel to
 * WirelessTechnicalContactChannelModel and derives the normally-closed flag from its input contact
 * type. It takes the alarm event from the channel's first selected event. These values are
 * written, along with fixed internal/external flags, after the shared attributes. A translation
 * element follows, and both elements are yielded lazily.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
	public class TechnicalContactComponentParser : IComponentParser<IAlarmComponentModel>
	{
		private readonly IGeneralComponentParser generalComponentParser;

		public TechnicalContactComponentParser(IGeneralComponentParser generalComponentParser)
		{
			this.generalComponentParser = generalComponentParser;
		}

		public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
		{
			return alarmComponent.TypeUrn == "de.selsatia.schema.components.Alarm.Wireless.TechnicalContact";
		}

		public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels,
			IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
		{
			var channel = (WirelessTechnicalContactChannelModel)associatedChannels.First();

			XElement result = null;
			if (channel != null)
			{
				var isNormalyClosed = channel.InputContactType == IoContactType.NormallyClosed;
				// Only the first selected event is written. If SelectedEvents is empty, First
				// throws during enumeration.
				var assignedAlarmEvent = channel.SelectedEvents.First();
							
				result = new XElement("TechnicalContact");

				this.generalComponentParser.SerializeGeneralAttributes(result, alarmComponent, channel);

				result.Add(new XAttribute("AssignedAlarmEvent", assignedAlarmEvent));
				result.Add(new XAttribute("EnableInternal", "false"));
				result.Add(new XAttribute("EnableExternal", "true"));
				// XAttribute writes bool values in lowercase XML form, so true becomes "true",
				// matching the string constants above.
				result.Add(new XAttribute("IsNormalyClosed", isNormalyClosed));
				// Stay-armed mode follows the channel only for burglar alarms. With event
				// "ALARM_BURGLAR" and StayArmed true the value is true, while any other event
				// gives false regardless of StayArmed.
				result.Add(new XAttribute("UseForStayArmedMode", assignedAlarmEvent == "ALARM_BURGLAR" ? channel.StayArmed : false));
			}

			yield return result;

			var xTranslation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

			yield return xTranslation;
		}
	}
}
