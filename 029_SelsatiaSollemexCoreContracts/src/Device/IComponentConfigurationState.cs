using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Commissioning result of one component; property and change events can be deferred and raised
    /// in a batch.
    /// </summary>
    public interface IComponentConfigurationState : IDeferredPropertyEventing, INotifyChangedEventDeferred
    {
        string ComponentId { get; }

        /// <summary>
        /// Nullable, so no known result state is a valid value.
        /// </summary>
        ComponentResultStates? StateEnum { get; }

        string Timestamp { get; }

        IConfigurationResult ConfigurationResult { get; }

        string State { get; }

        /// <summary>
        ///     Updates an instance with a new properties.
        /// </summary>
        /// <param name="gdsComponentState">State object.</param>
        /// <returns>True if instance has been updated.</returns>
        bool Update(IConfigurationResult gdsComponentState);

        /// <summary>
        ///     Returns if the update of data of a component state is outdated, influenced from a new, not sent configuration.
        /// </summary>
        /// <param name="componentModel">Component with changes.</param>
        /// <returns>True when device is outdated.</returns>
        bool GetIsOutdated(IComponentModel componentModel);
    }
}
