/*
 * Tests whether an object is configured, with or without a caller-supplied repository, and whether
 * it needs configuration at all; AssistantConfigurationStep treats objects needing none as
 * satisfied.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface IMinimalConfiguration
    {
        bool IsConfigured(IServiceObject selectedItem, IRepository repository);

        bool IsConfigured(IServiceObject selectedItem);

        bool NeedsConfiguration(IServiceObject selectedItem);
    }
}
