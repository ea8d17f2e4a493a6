/*
 * Tracks the DualTec information for one sub-device: its own channel mappings through the base
 * host, plus one information component per slotted component under the sub-device. The constructor
 * loads the current components and subscribes to the components collection, so later additions,
 * removals and resets keep the tracked set in step. Lookups of a connectable search the device's
 * own mappings first and then each tracked component, and return the first match.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Services.PersistenceInformation
{
    public class DualTecInformationDevice : DualTecInformationConnectableHost, IDualTecInformationDevice
	{
        private static readonly ILog Log = Universal.Logging.EnUsLogManager.GetLogger(typeof(DualTecInformationDevice));

        /// <summary>
        /// Per-component hosts. The set refuses an entry equal to one already held, and
        /// AddComponent logs that case.
        /// </summary>
        private readonly HashSet<IDualTecInformationComponent> components = new HashSet<IDualTecInformationComponent>();
        private readonly IPackageDualTecMapping[] mappings;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly Func<IComponentModelBase, IPackageDualTecMapping[], IObservableCollection<IChannelConnectorConnectable>, IDualTecInformationComponent> createComponent;

        /// <summary>
        /// Passes the base a predicate that returns true for any channel mapping. The change
        /// observer is registered before the existing components are added. Each existing component
        /// goes through the same AddComponent path that later additions use.
        /// </summary>
        public DualTecInformationDevice(IRepositoryFactory repositoryFactory,
            Func<IComponentModelBase, IPackageDualTecMapping[], IObservableCollection<IChannelConnectorConnectable>, IDualTecInformationComponent> createComponent,
            Func<IChannelConnectorConnectable, IPackageDualTecMapping[], IDualTecInformationConnectable> createChannelMapping, ISubDeviceModel subDeviceModel, IPackageDualTecMapping[] mappings,
            IObservableCollection<IChannelConnectorConnectable> channelMappingsCollection)
            : base(createChannelMapping, mappings, channelMappingsCollection, channelMapping => true)
        {
            SubDeviceModel = subDeviceModel;
            this.mappings = mappings;
            this.repositoryFactory = repositoryFactory;
            this.createComponent = createComponent;

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var collection = repository.GetChildCollection<IComponentModel>(subDeviceModel,
                    QualifiedName.Components);

                // Without a components collection the device tracks no components, and no change
                // observer is registered.
                if (collection != null)
                {
                    new CollectionObserverFactory().Observe(collection).OnChangeDo(UpdateComponents)
                        .Register(this);

                    foreach (var componentModel in collection)
                    {
                        AddComponent(repository, componentModel);
                    }
                }
            }
        }

        public ISubDeviceModel SubDeviceModel { get; }

        /// <summary>
        /// Checks the device's own mappings first, and searches components only if that fails.
        /// Components are searched in the set's enumeration order, which a HashSet does not define,
        /// so a connectable known to two components may resolve to either.
        /// </summary>
        public override bool TryGetConnectableInformation(IChannelConnectorConnectable connectable, out IDualTecInformationConnectable? information)
        {
            if (base.TryGetConnectableInformation(connectable, out information))
            {
                return true;
            }

            foreach (var component in components)
            {
                if (((IDualTecInformationConnectableHost)component).TryGetConnectableInformation(connectable, out information))
                {
                    return true;
                }
            }

            // The out value is reset here so the caller sees null on failure, whatever the last
            // component lookup wrote.
            information = null;
            return false;
        }

        /// <summary>
        /// Replace and Move actions match no case and leave the tracked set unchanged. Locals named
        /// components in the Add and Remove branches shadow the field, so the Reset branch reaches
        /// the field through this.
        /// </summary>
        private void UpdateComponents(NotifyCollectionChangedEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    var components = eventArgs.NewItems?.OfType<IComponentModelBase>().ToArray();
                    if ((components?.Any() ?? false))
                    {
                        // A new repository is opened for each added batch, because the one used in
                        // the constructor was disposed when its using block ended.
                        using var repository = repositoryFactory.CreateRepository();

                        foreach (var component in components)
                        {
                            AddComponent(repository, component);
                        }
                    }
                    break;
                }
                // Reset carries no old items, so every tracked component is dropped.
                case NotifyCollectionChangedAction.Reset:
                    this.components.Clear();
                    break;
                case NotifyCollectionChangedAction.Remove:
                {
                    var components = eventArgs.OldItems?.OfType<IComponentModelBase>().ToArray();
                    if (components?.Any() ?? false)
                    {
                        foreach (var component in components)
                        {
                            RemoveComponent(component);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// A component is tracked only if its slot definitions report slots and it has a Channels
        /// child collection. A null result from the factory is skipped.
        /// </summary>
        private void AddComponent(IRepository repository, IComponentModelBase component)
        {
            if (component.SlotDefinitions?.HasSlots() ?? false)
            {
                var channels = repository.GetChildCollection<IChannelModel>(component, QualifiedName.Channels);
                if (channels != null)
                {
                    var dualTecInformationComponent = createComponent(component, mappings, channels);
                    if (dualTecInformationComponent != null)
                    {
                        // Add returns false when an equal entry already exists. The newly created
                        // object is then discarded and only a debug line is written.
                        if (!this.components.Add(dualTecInformationComponent))
                        {
                            Log.Debug("\"" + dualTecInformationComponent.ComponentModel?.LogicalName + "\" was already listed.");
                        }
                    }
                }
            }
        }

        private void RemoveComponent(IComponentModelBase component)
        {
            // Matches by the wrapped component model's Equals, not by wrapper identity, and
            // removes only the first match.
            var dualTecItem = components.FirstOrDefault(entry => entry.ComponentModel.Equals(component));
            if (dualTecItem != null)
            {
                components.Remove(dualTecItem);
            }
        }
    }
}
