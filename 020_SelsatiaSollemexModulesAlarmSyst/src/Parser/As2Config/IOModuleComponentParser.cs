/*
 * Turns a wireless I/O module component into configuration XML. CanSerialize matches the
 * component's type URN. Serialize then lazily yields an IOModule element carrying the common
 * attributes, followed by a COMPONENT translation element built from the same entity name and
 * hardware id.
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

    public class IOModuleComponentParser : IComponentParser<IAlarmComponentModel>
    {
        private readonly IGeneralComponentParser generalComponentParser;

        public IOModuleComponentParser(IGeneralComponentParser generalComponentParser)
        {
            this.generalComponentParser = generalComponentParser;
        }

        public bool CanSerialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels)
        {
            // Matching uses exact, case-sensitive string equality against the array entries, so
            // any other casing or URN returns false.
            return new[] { "de.selsatia.schema.components.Alarm.Wireless.IOModule", "de.selsatia.schema.components.Alarm.Wireless.IOModule" }.Any(typeUrn => typeUrn == alarmComponent.TypeUrn);
        }

        /// <summary>
        /// As an iterator, this method runs nothing until the result is enumerated. The translation
        /// element is built only if enumeration continues past the first element.
        /// </summary>
        public IEnumerable<XElement> Serialize(IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels, IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
        {
            // add <IOModule /> element with the corresponding Id-attribute to system register
            var node = new XElement("IOModule");

            // FirstOrDefault gives null when no channel has exactly this logical name, and that
            // value is passed on as it is.
            generalComponentParser.SerializeGeneralAttributes(node, alarmComponent, associatedChannels.FirstOrDefault(p => p.LogicalName == "IO - Module - Wireless"));

            yield return node;

            // add generated <Translation /> element
            var translationNode = As2ConfigParser.SerializeTranslation(alarmComponent.EntityName, alarmComponent.HardwareId, "COMPONENT");

            yield return translationNode;
        }
    }
}
