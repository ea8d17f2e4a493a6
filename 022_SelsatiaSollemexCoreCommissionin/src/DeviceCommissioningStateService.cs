/*
 * Listens for component events on a Prism event aggregator and writes the results back through the
 * repository that each event carries. A changed component gets a fresh change id. An added
 * component is recorded in the commissioning state that matches the event's device. RegisterEvents
 * must run before any event is handled.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using System.Linq;

    using Prism.Events;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Types;

    public class DeviceCommissioningStateService: IDeviceCommissioningStateService
    {
        private readonly IEventAggregator eventAggregator;

        public DeviceCommissioningStateService(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice runs each handler twice per
        /// event.
        /// </summary>
        public void RegisterEvents()
        {
            this.eventAggregator.GetEvent<ComponentChangedEvent.AddedComponentEvent>().Subscribe(this.OnAddingComponent);
            this.eventAggregator.GetEvent<ComponentChangedEvent.ChangedComponentEvent>().Subscribe(this.OnComponentChanged);
        }

        private void OnComponentChanged(ComponentChangedEvent.ComponentChangedEventArgs args)
        {
            var changedComponent = args.Repository.GetById<IComponentChangeId>(args.ComponentId);
            // A new GUID string is made on every change, so repeated changes to one component
            // still get distinct ids.
            changedComponent.ObvobexChangeId = Guid.NewGuid().ToString();
            args.Repository.Update(changedComponent);
        }

        private IDeviceCommissioningState GetDeviceCommissioningState(IIdObject deviceId, IRepository repository)
        {
            // Only the project id feeds the parent id, so the collection holds states for every
            // device in the project.
            var commissioningStateParentId = IdObject.CreateNewIdWithGuid(string.Empty, default(QualifiedName), deviceId.GetProjectId());
            var deviceComponents = repository.GetChildCollection<IDeviceCommissioningState>(
                commissioningStateParentId, QualifiedName.DeviceCommissioningStates);
            // Returns null when no state matches the device's Id.
            return deviceComponents.FirstOrDefault(s => s.DeviceId.Equals(deviceId.Id));
        }

        private void OnAddingComponent(ComponentChangedEvent.ComponentChangedEventArgs args)
        {
            var commissioningState = this.GetDeviceCommissioningState(args.DeviceId, args.Repository);
            commissioningState.Add(args.ComponentId);
            args.Repository.Update(commissioningState);
        }
    }
}
