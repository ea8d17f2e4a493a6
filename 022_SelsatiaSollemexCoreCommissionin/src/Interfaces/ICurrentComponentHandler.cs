/*
 * Handles a Gds value-changed event for an internal configurable item. Separately, Parse turns
 * such an event into a current component for a given package device id.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICurrentComponentHandler
    {
        void Execute(IGdsEventForValueChanged valueChangeEvent, IConfigurableCommissioningItemInternal configurableCommissioningItem);
        IGdsCurrentComponent Parse(IGdsEventForValueChanged valueChangeEvent, string packageDeviceId);
    }
}
