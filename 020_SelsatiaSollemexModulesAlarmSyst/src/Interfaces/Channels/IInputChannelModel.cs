/*
 * Contract for a wired input channel: chime, stay-armed, alarm-event and contact-name settings
 * plus its contact wiring type.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels
{
    public interface IInputChannelModel : IChannelModel, IChimedEntryDoor, IStayArmedAware, IAlarmEventHostModel, IChannelContactNameAware
    {
        IoContactType InputContactType { get; set; }
    }
}
