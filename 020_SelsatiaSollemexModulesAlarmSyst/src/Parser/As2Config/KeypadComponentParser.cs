/*
 * Serializes a wireless keypad alarm component into a KeyPad element. It carries the shared
 * general attributes plus the door-module mode and the AC-power flag, both taken from the first
 * associated channel. In BlockLock door-module mode it also emits three fixed Input elements for
 * IDs stored on the keypad channel, each followed by its COMPONENT translation. The output always
 * ends with the keypad's own translation. The names of those inputs combine a fixed prefix with
 * the component name and are truncated to the configured maximum string length.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Extensions;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    public class KeypadComponentParser : IComponentParser<IAlarmComponentModel>
    {
        private const string ComponentTypeUrn = "de.selsatia.schema.components.Alarm.Wireless.Keypad";
        private readonly IGeneralComponentParser generalComponentParser;

        public KeypadComponentParser(IGeneralComponentParser generalComponentParser)
        {
            this.generalComponentParser = generalComponentParser;
        }

        /// <summary>
        /// Selection is by component type URN alone; the channels are not checked here.
        /// </summary>
        public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
        {
            return alarmComponent.TypeUrn == ComponentTypeUrn;
        }

        public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels, IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
        {
            // The first associated channel must be the keypad channel: an empty list or another
            // channel type throws. Because this is an iterator, that happens on the first
            // enumeration rather than at the call.
            var keypad = (IKeypadWirelessChannelModel)associatedChannels.First();
            // The mode is turned into text through the type converter for DoorModuleModeType; NONE
            // is used only if that conversion returns null.
            var doorModuleMode = (string)(TypeDescriptor
                    .GetConverter(typeof(DoorModuleModeType))
                    .ConvertTo(keypad.DoorModuleMode, typeof(string)) ?? "NONE");


            bool acPowerState = ((IKeypadWirelessChannelModel)associatedChannels.First()).AttachedToPowerSupply;

            var xml = new XElement("KeyPad");
            // Here the general attributes are filled from the keypad channel rather than from a
            // separately resolved name string.
            this.generalComponentParser.SerializeGeneralAttributes(xml, alarmComponent, keypad);
            xml.Add(new XAttribute("DoorModuleMode", doorModuleMode),
                    new XAttribute("IsACPowered", XmlConvert.ToString(acPowerState)));
            yield return xml;

            // For BlockLock the output is KeyPad, then the Door Unlocked, Door Opened and Key
            // Switch Tamper inputs each followed by its translation, then the keypad translation:
            // eight elements in all. In any other mode only KeyPad and its translation are
            // produced.
            if (keypad.DoorModuleMode == DoorModuleModeType.BlockLock)
            {
                // Truncating once keeps the name in the Input element and in its translation
                // identical.
                var doorLockedName = $"Door Unlocked - {alarmComponent.EntityName}".Truncate(Settings.Default.MaxMcuSupportedStringLength);
                var doorLocked = new XElement("Input");
                doorLocked.Add(new XAttribute("Id", keypad.DoorLocked),
                               new XAttribute("Name", doorLockedName),
                               // per specifica riga 282, l'assignedAlarm di DoorLocked DEVE essere ALARM_BURGLAR sempre nel caso di LoopMode
                               new XAttribute("AssignedAlarmEvent", "ALARM_BURGLAR"),
                               new XAttribute("UseForStayArmedMode", false),
                               new XAttribute("IsNormalyClosed", true));
                yield return doorLocked;

                var doorLockedTranslation = As2ConfigParser.SerializeTranslation(doorLockedName, keypad.DoorLocked, "COMPONENT");
                yield return doorLockedTranslation;

                var doorOpenedName = $"Door Opened - {alarmComponent.EntityName}".Truncate(Settings.Default.MaxMcuSupportedStringLength);
                var doorOpened = new XElement("Input");
                doorOpened.Add(new XAttribute("Id", keypad.DoorOpened),
                               new XAttribute("Name", doorOpenedName),
                               new XAttribute("AssignedAlarmEvent", "ALARM_BURGLAR"),
                               new XAttribute("UseForStayArmedMode", true),
                               new XAttribute("IsNormalyClosed", true));
                yield return doorOpened;

                var doorOpenedTranslation = As2ConfigParser.SerializeTranslation(doorOpenedName, keypad.DoorOpened, "COMPONENT");
                yield return doorOpenedTranslation;

                // Unlike the two door inputs, the tamper input raises a sabotage event.
                var keySwitchTamperName = $"Key Switch Tamper - {alarmComponent.EntityName}".Truncate(Settings.Default.MaxMcuSupportedStringLength);
                var keySwitchTamper = new XElement("Input");
                keySwitchTamper.Add(new XAttribute("Id", keypad.KeySwitchTamper),
                                    new XAttribute("Name", keySwitchTamperName),
                                    new XAttribute("AssignedAlarmEvent", "ALARM_SABOTAGE"),
                                    new XAttribute("UseForStayArmedMode", true),
                                    new XAttribute("IsNormalyClosed", true));
                yield return keySwitchTamper;

                var keySwitchTamperTranslation = As2ConfigParser.SerializeTranslation(keySwitchTamperName, keypad.KeySwitchTamper, "COMPONENT");
                yield return keySwitchTamperTranslation;
            }

            var translation = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");
            yield return translation;
        }
    }
}
