/*
 * Describes a wireless door or window contact channel, joining channel, stay-armed,
 * magnetic-contact, chimed-entry-door and parameter-set contracts with internal and external
 * enable flags.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IDoorWindowContactWirelessChannelModel : IChannelModel, IStayArmedAware, IMagneticContact, IChimedEntryDoor, IParameterSetsHostModel
    {
        bool EnableInternal { get; set; }
        bool EnableExternal { get; set; }
    }
}
