namespace Selsatia.Sollemex.Core.Contracts.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Infrastructure;

    using Prism.Events;

    /// <summary>
    /// Components change event
    /// </summary>
    public class ComponentChangedEvent
    {
        /// <summary>
        /// component changed event argument
        /// </summary>
        public class ComponentChangedEventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ComponentChangedEventArgs"/> class.
            /// </summary>
            /// <param name="componentId">The component identifier.</param>
            /// <param name="deviceId">The device identifier.</param>
            /// <param name="repo">The repo.</param>
            public ComponentChangedEventArgs(IIdObject componentId, IIdObject deviceId, IRepository repo)
            {
                // Add, change and delete publish the same argument type through three separate
                // Prism PubSubEvent types. Subscribers therefore pick the kind of change by event
                // type, not by a field here. Values are stored as given, with no null checks.
                this.ComponentId = componentId;
                this.DeviceId = deviceId;
                this.Repository = repo;
            }

            /// <summary>
            /// Gets the component identifier.
            /// </summary>
            /// <value>
            /// The component identifier.
            /// </value>
            public IIdObject ComponentId { get; }

            /// <summary>
            /// Gets the device identifier.
            /// </summary>
            /// <value>
            /// The device identifier.
            /// </value>
            public IIdObject DeviceId { get; }

            /// <summary>
            /// Gets the repository.
            /// </summary>
            /// <value>
            /// The repository.
            /// </value>
            public IRepository Repository { get; }
        }

        /// <summary>
        /// Added Component event
        /// </summary>
        public class AddedComponentEvent : PubSubEvent<ComponentChangedEventArgs>
        {
        }

        /// <summary>
        /// Changed Component event
        /// </summary>
        public class ChangedComponentEvent : PubSubEvent<ComponentChangedEventArgs>
        {
        }

        /// <summary>
        /// Deleted Component event
        /// </summary>
        public class DeletedComponentEvent : PubSubEvent<ComponentChangedEventArgs>
        {
        }
    }
}
