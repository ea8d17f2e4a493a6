/*
 * Describes an input channel that combines alarm-event hosting, chimed-entry-door, stay-armed and
 * contact-name contracts, adding only the contact type of its input.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IInputChannelModel : IChannelModel, IAlarmEventHostModel, IChimedEntryDoor, IStayArmedAware, IChannelContactNameAware
    {
        IoContactType InputContactType { get; set; }
    }
}
