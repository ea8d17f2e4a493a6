/*
 * Serializes wireless motion detectors, with or without camera, into configuration XML. Serialize
 * names the element PIRCam or PIR from the type URN and writes the shared attributes from the
 * first channel. It adds a fixed APS flag and the security area's pet immunity. It then looks up
 * the channel of the matching concrete type to add profile and stay-armed settings. A translation
 * element is yielded after the component element, and both are produced lazily.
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
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
	public class MotionDetectorComponentParser : IComponentParser<IAlarmComponentModel>
	{
		private readonly IGeneralComponentParser generalComponentParser;

		public MotionDetectorComponentParser(IGeneralComponentParser generalComponentParser)
		{
			this.generalComponentParser = generalComponentParser;
		}

		public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
		{
			return new[]
			{
				"de.selsatia.schema.components.Alarm.Wireless.MotionDetector", "de.selsatia.schema.components.Alarm.Wireless.MotionDetectorCam"
			}.Any(typeUrn => typeUrn == alarmComponent.TypeUrn);
		}

		public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels,
			IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
		{
			// The camera URN is tested here and again below, so the element name and the attribute
			// set follow the same case. PIRCam gets Profile, CamProfile and UseForStayArmedMode,
			// while PIR gets only Profile and UseForStayArmedMode.
			var alarmComponentConfigurator =
				new XElement(alarmComponent.TypeUrn == "de.selsatia.schema.components.Alarm.Wireless.MotionDetectorCam" ? "PIRCam" : "PIR");

			this.generalComponentParser.SerializeGeneralAttributes(alarmComponentConfigurator, alarmComponent, associatedChannels.First());

			// associatedSecurityArea is dereferenced here, so it must be non-null for detectors.
			// Its PetImmunity value is written in XmlConvert form.
			alarmComponentConfigurator.Add(new XAttribute("APS", "true"), new XAttribute("PetImmunity", XmlConvert.ToString(associatedSecurityArea.PetImmunity)));

			if (associatedChannels != null)
			{
				if (alarmComponent.TypeUrn == "de.selsatia.schema.components.Alarm.Wireless.MotionDetectorCam")
				{
					// The channel is picked by type, not position, so it may sit anywhere in the
					// sequence. If none matches, the profile and stay-armed attributes are left
					// out.
					var channel = (MotionDetectorCamWirelessChannelModel)associatedChannels.FirstOrDefault(ch => ch is MotionDetectorCamWirelessChannelModel);

					if (channel != null)
					{
						alarmComponentConfigurator.Add(new XAttribute("Profile", XmlConvert.ToString(channel.DetectorProfile1)));
						alarmComponentConfigurator.Add(new XAttribute("CamProfile", XmlConvert.ToString(channel.DetectorProfile2)));
						alarmComponentConfigurator.Add(new XAttribute("UseForStayArmedMode", XmlConvert.ToString(channel.StayArmed)));
					}
				}
				else
				{
					var channel = (MotionDetectorWirelessChannelModel)associatedChannels.FirstOrDefault(ch => ch is MotionDetectorWirelessChannelModel);

					if (channel != null)
					{
						alarmComponentConfigurator.Add(new XAttribute("Profile", XmlConvert.ToString(channel.DetectorProfile1)));
						alarmComponentConfigurator.Add(new XAttribute("UseForStayArmedMode", XmlConvert.ToString(channel.StayArmed)));
					}
				}
			}

			yield return alarmComponentConfigurator;

			var xTranslation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

			yield return xTranslation;
		}
	}
}
