/*
 * Turns a wireless repeater component into configuration XML. CanSerialize accepts only the
 * repeater type URN. Serialize then yields a Repeater element with the common attributes, followed
 * by a COMPONENT translation element for the component's name and hardware id.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Contracts;
    using Contracts.Models;
    using Core.Contracts;
    using Core.Contracts.Components;
    using Interfaces.Parser;
    using Interfaces.Parser.As2Config;

    public class RepeaterComponentParser : IComponentParser<IAlarmComponentModel>
    {
        private readonly IGeneralComponentParser generalComponentParser;

        public RepeaterComponentParser(IGeneralComponentParser generalComponentParser)
        {
            this.generalComponentParser = generalComponentParser;
        }

        public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
        {
            // This is an ordinal, case-sensitive comparison, so a null or differently cased URN
            // returns false.
            return alarmComponent.TypeUrn == "de.selsatia.schema.components.Alarm.Wireless.Repeater";
        }

        public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels, IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
        {
            //add repeater to system register
            var node = new XElement("Repeater");

            // First throws InvalidOperationException when associatedChannels is empty. Because
            // this is an iterator, the exception surfaces during enumeration, not when Serialize
            // is called.
            generalComponentParser.SerializeGeneralAttributes(node, alarmComponent, associatedChannels.First());

            // The caller receives the Repeater element before the translation element is created.
            yield return node;

            // add translation node
            var translationNode = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

            yield return translationNode;
        }
    }
}
