/*
 * Serializes one kind of alarm component into XML. CanSerialize tests a component and its
 * channels, and Serialize returns any number of XElements, given also the parent subdevice and
 * security area. TComponent is contravariant, so a parser for a base type can serve a derived
 * type.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IComponentParser<in TComponent> where TComponent : class
    {
        bool CanSerialize(TComponent component, IEnumerable<IChannelModel> associatedChannels);
        IEnumerable<XElement> Serialize(TComponent component, IEnumerable<IChannelModel> associatedChannels,
            IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea);
    }
}
