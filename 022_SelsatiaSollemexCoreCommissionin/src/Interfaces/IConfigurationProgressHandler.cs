/*
 * Handles one Gds value-changed event by acting on the given internal configurable commissioning
 * item.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IConfigurationProgressHandler
    {
        void Execute(IGdsEventForValueChanged valueChangeEvent, IConfigurableCommissioningItemInternal configurableCommissioningItem);
    }
}
