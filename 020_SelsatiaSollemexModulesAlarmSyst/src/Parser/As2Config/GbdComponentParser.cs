/*
 * Serializes in-wall and on-wall glass break detectors alike into one GBD element. The first
 * channel, cast to the glass break channel model, supplies the shared attributes through the
 * general parser. It then supplies the stay-armed flag and the detector profile. A translation
 * element follows, and output is lazy and comes in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
	public class GbdComponentParser : IComponentParser<IAlarmComponentModel>
	{
		private readonly IGeneralComponentParser generalComponentParser;

		public GbdComponentParser(IGeneralComponentParser generalComponentParser)
		{
			this.generalComponentParser = generalComponentParser;
		}

		public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
		{
			// Both URNs map to the same element name, so nothing in the output records whether the
			// detector sits in or on the wall.
			return new[]
			{
				"de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorInWall", "de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorOnWall"
			}.Contains(alarmComponent.TypeUrn);
		}

		public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels,
			IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
		{
			var channel = (IGlassBreakDetectorWirelessChannelModel)associatedChannels.First();

			XElement result = null;
			if (channel != null)
			{
				result = new XElement("GBD");

				this.generalComponentParser.SerializeGeneralAttributes(result, alarmComponent, channel);

				// These attributes are added after the shared ones, so they appear after them in
				// the element. Adding an attribute name that is already present makes Add throw.
				result.Add(new[]
				{
					new XAttribute("UseForStayArmedMode", channel.StayArmed),
					new XAttribute("Profile", channel.DetectorProfile1)
				});
			}

			yield return result;

			var xTranslation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

			yield return xTranslation;
		}
	}
}
