/*
 * Answers whether a service object or an id is configurable, and whether an id denotes a
 * component.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface IConfigurationItemData
    {
        bool IsConfigurable(IServiceObject serviceObject);

        bool IsConfigurable(IIdObject id);

        bool IsComponent(IIdObject id);
    }
}
