/*
 * Combines configuration result and deferred property eventing into one component state, adding
 * its URN and an error-code string.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IGdsComponentState : IConfigurationResult, IDeferredPropertyEventing
    {
        string Urn { get; }
        string FromErrorCode();
    }
}
