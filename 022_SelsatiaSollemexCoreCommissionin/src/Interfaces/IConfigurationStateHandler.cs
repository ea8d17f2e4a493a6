/*
 * Handles a Gds value-changed event against an internal configurable item, with the same signature
 * as the progress handler.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IConfigurationStateHandler
    {
        void Execute(IGdsEventForValueChanged valueChangeEvent, IConfigurableCommissioningItemInternal configurableCommissioningItem);
    }
}
