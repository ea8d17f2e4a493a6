/*
 * An entity model carrying three settable boolean flags: Read, Write and Configure.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    public interface IRightModel: IEntityModel
    {
        bool Read { get; set; }
        bool Write { get; set; }
        bool Configure { get; set; }
    }
}
