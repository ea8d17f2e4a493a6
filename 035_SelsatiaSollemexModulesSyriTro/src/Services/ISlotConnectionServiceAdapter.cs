/*
 * Returns an IIdObject for a component and slot pair through one Get call.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    internal interface ISlotConnectionServiceAdapter
    {
        IIdObject Get(IIdObject component, ISlotModelBase slot);
    }
}
