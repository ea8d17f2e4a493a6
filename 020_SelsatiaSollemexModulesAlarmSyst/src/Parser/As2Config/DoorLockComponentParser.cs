/*
 * Turns a wireless door lock component into configuration XML. CanSerialize matches only the door
 * lock type URN. Serialize then yields an RFLock element that carries just the shared attributes
 * written by the injected general parser, followed by a translation element for the component.
 * Because Serialize is an iterator, nothing is built until the caller enumerates it.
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

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
	public class DoorLockComponentParser : IComponentParser<IAlarmComponentModel>
	{
		private readonly IGeneralComponentParser generalComponentParser;

		public DoorLockComponentParser(IGeneralComponentParser generalComponentParser)
		{
			this.generalComponentParser = generalComponentParser;
		}

		public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
		{
			return alarmComponent.TypeUrn == "de.selsatia.schema.components.Alarm.Wireless.DoorLock";
		}

		public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels,
			IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
		{
			var alarmComponentConfigurator = new XElement("RFLock");

			// Only the first associated channel feeds the shared attributes. If the channel
			// sequence is empty, First throws once enumeration reaches this step.
			this.generalComponentParser.SerializeGeneralAttributes(alarmComponentConfigurator, alarmComponent, associatedChannels.First());

			yield return alarmComponentConfigurator;

			var xTranslation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

			yield return xTranslation;
		}
	}
}
