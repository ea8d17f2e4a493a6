/*
 * Turns the alarm output channels of a sub-device or of an alarm component into Output elements
 * and matching COMPONENT translation elements. Both Serialize overloads filter the channels by the
 * output type URN and get one ID per output channel from the ID generator, keyed by the owner's
 * hardware ID. They then return all Output elements followed by all translations, built from that
 * single map. The parser applies whenever at least one output channel is present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    public class OutputComponentParser : IComponentParser<IAlarmSystemSubDeviceModel>, IComponentParser<IAlarmComponentModel>
    {
        private readonly IChannelComponentIdGenerator channelComponentIdGenerator;

        public OutputComponentParser(IChannelComponentIdGenerator channelComponentIdGenerator)
        {
            this.channelComponentIdGenerator = channelComponentIdGenerator;
        }

        public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
        {
            return ContainsInputChannel(associatedChannels);
        }

        public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels, IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
        {
            return this.SerializeChannels(alarmComponent, associatedChannels);
        }

        public bool CanSerialize(IAlarmSystemSubDeviceModel component, IEnumerable<IChannelModel> associatedChannels)
        {
            return ContainsInputChannel(associatedChannels);
        }

        public IEnumerable<XElement> Serialize(IAlarmSystemSubDeviceModel device, IEnumerable<IChannelModel> associatedChannels, IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
        {
            return this.SerializeChannels(device, associatedChannels);
        }

        /// <summary>
        /// True when any channel carries the output type URN, which is the same test the
        /// SerializeChannels filters apply.
        /// </summary>
        private static bool ContainsInputChannel(IEnumerable<IChannelModel> associatedChannels)
        {
            return associatedChannels.Any(c => c.TypeUrn == "de.selsatia.schema.channels.Alarm.Output");
        }

        /// <summary>
        /// Lazily builds a new Output element per map entry on each enumeration; every entry's
        /// channel must be an OutputChannelModel or the casts throw.
        /// </summary>
        private static IEnumerable<XElement> CreateComponentXmlElements(IDictionary<IChannelModel, string> componentIdMap)
        {
            return componentIdMap.Select(kvp =>
            {
                var xe = new XElement("Output");
                xe.SetAttributeValue("Id", componentIdMap[kvp.Key]);
                xe.SetAttributeValue("Name", kvp.Key.EntityName);
                xe.SetAttributeValue("LED", XmlConvert.ToString(false));
                // IsGlobal is always written as false, and the duration fields are written whether
                // or not the channel is enabled.
                xe.SetAttributeValue("IsGlobal", "false");
                xe.SetAttributeValue("IsDurationLimited", ((OutputChannelModel)kvp.Key).UseDuration);
                // XmlConvert renders Duration in XML-invariant form, independent of the current
                // culture.
                xe.SetAttributeValue("DurationTime", XmlConvert.ToString(((OutputChannelModel)kvp.Key).Duration));

                // Only enabled channels report their real contact type. For example, an enabled
                // normally-open output yields false, whereas a disabled output is always written
                // as normally closed (true).
                if (kvp.Key.Enabled)
                {
                    string isNormallyClosed = ((OutputChannelModel)kvp.Key).OutputContactType == IoContactType.NormallyClosed
                        ? XmlConvert.ToString(true)
                        : XmlConvert.ToString(false);
                    xe.SetAttributeValue("IsNormalyClosed", isNormallyClosed);
                }
                else
                {
                    xe.SetAttributeValue("IsNormalyClosed", XmlConvert.ToString(true));
                }

                return xe;
            });
        }
        private static IEnumerable<XElement> CreateTranslationXmlElements(IDictionary<IChannelModel, string> componentIdMap)
        {
            // These translations are left lazy and are recomputed on each enumeration.
            return componentIdMap.Select(kvp => As2ConfigParser.SerializeTranslation(kvp.Key.EntityName, componentIdMap[kvp.Key], "COMPONENT"));
        }
        private IEnumerable<XElement> SerializeChannels(IAlarmSystemSubDeviceModel device, IEnumerable<IChannelModel> associatedChannels)
        {
            var inputs = associatedChannels.Where(c => c.TypeUrn == "de.selsatia.schema.channels.Alarm.Output");
            // The ID map is built when Serialize is called; elements and translations are produced
            // only as the result is enumerated.
            var componentIds = this.channelComponentIdGenerator.CreateOutputIds(device.HardwareId, inputs.ToList());
            return CreateComponentXmlElements(componentIds).Concat(CreateTranslationXmlElements(componentIds));
        }
        private IEnumerable<XElement> SerializeChannels(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
        {
            var inputs = associatedChannels.Where(c => c.TypeUrn == "de.selsatia.schema.channels.Alarm.Output");
            var componentIds = this.channelComponentIdGenerator.CreateOutputIds(alarmComponent.HardwareId, inputs.ToList());
            return CreateComponentXmlElements(componentIds).Concat(CreateTranslationXmlElements(componentIds));
        }
    }
}
