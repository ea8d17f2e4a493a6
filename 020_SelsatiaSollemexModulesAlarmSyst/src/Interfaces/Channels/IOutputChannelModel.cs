/*
 * Contract for an output channel carrying alarm event groups, a contact name and its contact
 * wiring type.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels
{
    public interface IOutputChannelModel : IChannelModel, IAlarmEventGroupHostModel, IChannelContactNameAware
    {
        IoContactType OutputContactType { get; set; }

        /// <summary>
        /// Duration sits beside this UseDuration switch, which marks whether it applies.
        /// </summary>
        bool UseDuration { get; set; }

        int Duration { get; set; }
    }
}
