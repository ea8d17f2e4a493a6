/*
 * Describes a wireless outdoor siren channel with parameter sets and an attached-power-supply
 * flag.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface ISirenOutdoorWirelessChannelModel : IChannelModel, IParameterSetsHostModel
    {
        bool AttachedToPowerSupply { get; set; }
    }
}
