/*
 * Builds configuration XML for a wireless door/window contact, once CanSerialize accepts the
 * component by its type URN. Serialize casts the first channel to the contact channel model and
 * writes a MagnetContact element with its stay-armed and internal/external flags. It then adds the
 * shared attributes from the general parser and yields a translation element. Both elements are
 * produced lazily, in that order, as the caller enumerates.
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
	public class DoorWindowContactComponentParser : IComponentParser<IAlarmComponentModel>
	{
		private readonly IGeneralComponentParser generalComponentParser;

		public DoorWindowContactComponentParser(IGeneralComponentParser generalComponentParser)
		{
			this.generalComponentParser = generalComponentParser;
		}

		public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
		{
			return alarmComponent.TypeUrn == "de.selsatia.schema.components.Alarm.Wireless.DoorWindowContact";
		}

		public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels,
			IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
		{
			// The cast throws InvalidCastException if the first channel is not a door/window
			// contact channel. Any other channels in the sequence are ignored.
			var channel = (IDoorWindowContactWirelessChannelModel)associatedChannels.First();

			XElement result = null;
			// When the first channel is null, no element is built and the iterator yields null
			// before the translation element.
			if (channel != null)
			{
				result = new XElement("MagnetContact",
					new XAttribute("UseForStayArmedMode", channel.StayArmed),
					new XAttribute("IsNormalyClosed", "true"),
					new XAttribute("EnableInternal", XmlConvert.ToString(channel.EnableInternal)),
					new XAttribute("EnableExternal", XmlConvert.ToString(channel.EnableExternal)));

				this.generalComponentParser.SerializeGeneralAttributes(result, alarmComponent, channel);
			}

			yield return result;

			var xTranslation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

			yield return xTranslation;
		}
	}
}
