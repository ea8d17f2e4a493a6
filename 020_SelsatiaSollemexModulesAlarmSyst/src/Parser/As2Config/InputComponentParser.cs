/*
 * Turns the alarm input channels of a sub-device or of an alarm component into Input elements and
 * matching COMPONENT translation elements. Both Serialize overloads filter the channels by the
 * input type URN and ask the ID generator for one ID per input channel, keyed by the owner's
 * hardware ID. They then build all Input elements first and all translations second from that same
 * map, so each ID appears once in each group. The parser applies whenever at least one input
 * channel is present.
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
    public class InputComponentParser : IComponentParser<IAlarmSystemSubDeviceModel>, IComponentParser<IAlarmComponentModel>
    {
        private readonly IChannelComponentIdGenerator channelComponentIdGenerator;

        public InputComponentParser(IChannelComponentIdGenerator channelComponentIdGenerator)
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
        /// True when any channel carries the input type URN; a null sequence throws, as Any does.
        /// </summary>
        private static bool ContainsInputChannel(IEnumerable<IChannelModel> associatedChannels)
        {
            return associatedChannels.Any((IChannelModel c) => c.TypeUrn == "de.selsatia.schema.channels.Alarm.Input");
        }

        /// <summary>
        /// Lazily projects each map entry to a new Input element, so every enumeration builds fresh
        /// elements; componentIdMap[kvp.Key] is simply the entry's own value.
        /// </summary>
        private static IEnumerable<XElement> CreateComponentXmlElements(IDictionary<IChannelModel, string> componentIdMap)
        {
            return componentIdMap.Select((KeyValuePair<IChannelModel, string> kvp) =>
            {
                var xe = new XElement("Input");
                xe.SetAttributeValue("Id", componentIdMap[kvp.Key]);
                xe.SetAttributeValue("Name", kvp.Key.EntityName);                
                xe.SetAttributeValue("LED", XmlConvert.ToString(false));

                // An enabled channel must be an IInputChannelModel with at least one selected
                // event, since the cast and First() throw otherwise; only the first selected event
                // is written.
                if (kvp.Key.Enabled)
                {
                    string assignedAlarmEventType = ((IInputChannelModel)kvp.Key).SelectedEvents.First();
                    xe.SetAttributeValue("AssignedAlarmEvent", assignedAlarmEventType);
                    bool isNormallyClosed = ((IInputChannelModel)kvp.Key).InputContactType == IoContactType.NormallyClosed;
                    xe.SetAttributeValue("IsNormalyClosed", isNormallyClosed);

                    // Stay-armed use is honoured only for burglar inputs. For example, an enabled
                    // input whose first event is ALARM_BURGLAR and whose StayArmed is true gets
                    // UseForStayArmedMode true, while any other event forces false.
                    if (assignedAlarmEventType == "ALARM_BURGLAR")
                    {
                        xe.SetAttributeValue("UseForStayArmedMode", ((IInputChannelModel)kvp.Key).StayArmed);
                    }
                    else
                    {
                        xe.SetAttributeValue("UseForStayArmedMode", false);
                    }
                }
                else
                {
                    // Disabled inputs are written with event NONE and both flags false, without
                    // reading the channel's input-specific properties.
                    xe.SetAttributeValue("AssignedAlarmEvent", "NONE");
                    xe.SetAttributeValue("UseForStayArmedMode", false);
                    xe.SetAttributeValue("IsNormalyClosed", false);
                }
                
                return xe;
            });
        }

        private static IEnumerable<XElement> CreateTranslationXmlElements(IDictionary<IChannelModel, string> componentIdMap)
        {
            // ToList materializes the translations immediately, unlike the lazily built Input
            // elements.
            return componentIdMap.Select(entry => As2ConfigParser.SerializeTranslation(entry.Key.EntityName, componentIdMap[entry.Key], "COMPONENT")).ToList();            
        }

        private IEnumerable<XElement> SerializeChannels(IAlarmSystemSubDeviceModel device, IEnumerable<IChannelModel> associatedChannels)
        {
            var inputs = associatedChannels.Where((IChannelModel c) => c.TypeUrn == "de.selsatia.schema.channels.Alarm.Input");
            // The ID map is created when Serialize is called, not on enumeration. With two input
            // channels on hardware ID H, the result is two Input elements followed by two
            // translations, with each pair sharing the ID the generator assigned.
            var componentIds = this.channelComponentIdGenerator.CreateInputIds(device.HardwareId, inputs.ToList());
            return CreateComponentXmlElements(componentIds).Concat(CreateTranslationXmlElements(componentIds));
        }

        private IEnumerable<XElement> SerializeChannels(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
        {
            var inputs = associatedChannels.Where((IChannelModel c) => c.TypeUrn == "de.selsatia.schema.channels.Alarm.Input");
            var componentIds = this.channelComponentIdGenerator.CreateInputIds(alarmComponent.HardwareId, inputs.ToList());
            return CreateComponentXmlElements(componentIds).Concat(CreateTranslationXmlElements(componentIds));
        }
    }
}
