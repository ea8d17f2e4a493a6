/*
 * Emits configuration for a wireless keyfob. A matching type URN lets Serialize yield a KeyFob
 * element holding only the shared attributes, which the general parser builds from the first
 * channel. A translation element made from the component's entity name and hardware id follows.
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
	public class KeyfobComponentParser : IComponentParser<IAlarmComponentModel>
	{
		private readonly IGeneralComponentParser generalComponentParser;

		/// <summary>
		/// The general parser is kept for the whole life of this parser and is called once per
		/// enumerated Serialize run.
		/// </summary>
		public KeyfobComponentParser(IGeneralComponentParser generalComponentParser)
		{
			this.generalComponentParser = generalComponentParser;
		}

		public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
		{
			return alarmComponent.TypeUrn == "de.selsatia.schema.components.Alarm.Wireless.Keyfob";
		}

		public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels,
			IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
		{
			var alarmComponentConfigurator = new XElement("KeyFob");

			this.generalComponentParser.SerializeGeneralAttributes(alarmComponentConfigurator, alarmComponent, associatedChannels.First());

			yield return alarmComponentConfigurator;

			var xTranslation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

			yield return xTranslation;
		}
	}
}
