using System;
using System.ComponentModel;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    ///     A repository object which wraps up all the states for various components of a specific
    ///     device.
    /// </summary>
    public interface IDeviceCommissioningState : IEntityModel, INamedEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// Settable, so the state can be linked to its device after it is loaded.
        /// </summary>
        string DeviceId { get; set; }

        /// <summary>
        /// Deferred collection, so many state changes raise notifications as one batch.
        /// </summary>
        IDeferredEventingObservableCollection<IComponentConfigurationState> ComponentConfigurationStates { get; }

        /// <summary>
        /// Version of the JSON format the state was stored in.
        /// </summary>
        Version JsonVersion { get; set; }

        IComponentConfigurationState Get(IIdObject componentId);

        /// <summary>
        /// Registers a state entry for the component so that Get can find it later.
        /// </summary>
        void Add(IIdObject componentId);
    }
}
