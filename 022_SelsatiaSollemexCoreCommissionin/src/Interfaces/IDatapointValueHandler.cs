/*
 * Handles one Gds value-changed event for an internal configurable commissioning item, like the
 * other event handlers.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IDatapointValueHandler
    {
        void Handle(IGdsEventForValueChanged  valueChangeEvent, IConfigurableCommissioningItemInternal configurableCommissioningItem);
    }
}
