/*
 * Looks up an id and returns an existing IIdObject for it through its one operation.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    internal interface IPersistenceGuard
    {
        IIdObject GetExisting(IIdObject id);
    }
}
