namespace Selsatia.Sollemex.Core.DataPoints
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.ObjectModel;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;

    /// <summary>
    /// Creates a fqn of the <see cref="ILogicalEntity"/>
    /// </summary>
    public class FullQualifiedLocalizedNameFactory : IFullQualifiedNameFactory
    {
        /// <summary>
        /// Represents the addressing schema of a <see cref="IEntityModel"/>
        /// </summary>
        private readonly IEntityAddressingScheme addressingScheme;

        /// <summary>
        /// Represents the function that creates a localized object of a <see cref="IEntityModel"/>
        /// </summary>
        private readonly Func<LocalizationLoader> createLocalizationLoader;

        /// <summary>
        /// Represents the function that creates a localized object of a <see cref="IChannelModel"/>
        /// </summary>
        private readonly Func<LocalizationOriginsLoader> createLocalizationOriginsLoader;

        /// <summary>
        /// Creates the observer that reports name changes of plain entities and of data points that
        /// are neither device nor KNX data points.
        /// </summary>
        private readonly Func<EntityNameObserver> createEntityNameObserver;
        /// <summary>
        /// Creates the loader that hands a KNX data point to the display name resolver factory.
        /// </summary>
        private readonly Func<KnxDataPointDisplayNameLoader> createKnxGroupAddressDisplayNameObserver;

        /// <summary>
        /// Represents the youngest <see cref="ILogicalEntity"/> in the addressing the scheme.
        /// </summary>
        private IGdsObject leaf;

        /// <summary>
        /// Represents a <see cref="IWeakEventListenerHost"/>.
        /// </summary>
        private IWeakEventListenerHost eventListenerHost;

        /// <summary>
        /// Represents the list of localizer mappings of the ancestors.
        /// </summary>
        private LinkedList<LocalizerMapping> listOfEntities;

        /// <summary>
        /// Represents the predicate that decides which entities are left out of the name.
        /// </summary>
        private Func<IEntityModel, bool> skip = predicate => false;

        /// <summary>
        /// Represents the setter that receives the localized fully qualified name.
        /// </summary>
        private Action<string> setProperty = set => { };

        /// <summary>
        /// The factories are kept rather than called here, so each entity in the chain gets its own
        /// loader or observer when the name is built.
        /// </summary>
        public FullQualifiedLocalizedNameFactory(IEntityAddressingScheme entityAddressingScheme, Func<LocalizationLoader> createLocalizationLoader, Func<LocalizationOriginsLoader> createLocalizationOriginsLoader, Func<EntityNameObserver> createEntityObserver, Func<KnxDataPointDisplayNameLoader> createKnxGroupAddressDisplayNameObserver)
        {
            this.createKnxGroupAddressDisplayNameObserver = createKnxGroupAddressDisplayNameObserver;
            this.createEntityNameObserver = createEntityObserver;
            this.createLocalizationOriginsLoader = createLocalizationOriginsLoader;
            this.createLocalizationLoader = createLocalizationLoader;
            this.addressingScheme = entityAddressingScheme;
        }

        /// <summary>
        /// The implementation of <see cref="IFullQualifiedNameFactory.StartOn(IGdsObject)"/>.
        /// </summary>
        /// <param name="startObject">
        /// The <see cref="IGdsObject"/>.
        /// </param>
        /// <returns>
        /// The <see cref="IFullQualifiedNameFactory"/>.
        /// </returns>
        public IFullQualifiedNameFactory StartOn(IGdsObject startObject)
        {
            // Only the start object is stored; the ancestor chain is collected later, when Create
            // or CreateLazy runs.
            this.leaf = startObject;

            return this;
        }

        /// <summary>
        /// The implementation of <see cref="IFullQualifiedNameFactory.Skip(Func{IEntityModel,bool})"/>.
        /// </summary>
        /// <param name="skipObject">
        /// The skip object.
        /// </param>
        /// <returns>
        /// The <see cref="IFullQualifiedNameFactory"/>.
        /// </returns>
        public IFullQualifiedNameFactory Skip(Func<IEntityModel, bool> skipObject)
        {
            // An entity is left out of the name when this predicate returns true. The default
            // skips no entity, so without this call every entity is kept.
            this.skip = skipObject;

            return this;
        }

        /// <summary>
        /// The implementation of <see cref="IFullQualifiedNameFactory.OnUpdateSetProperty"/>.
        /// </summary>
        /// <param name="setValue">
        /// The reference to the property setter.
        /// </param>
        /// <returns>
        /// The <see cref="IFullQualifiedNameFactory"/>.
        /// </returns>
        public IFullQualifiedNameFactory OnUpdateSetProperty(Action<string> setValue)
        {
            // Every later change of an ancestor's localized result sends a freshly built full name
            // through this setter.
            this.setProperty = setValue;

            return this;
        }

        /// <summary>
        /// The implementation of <see cref="IFullQualifiedNameFactory.Register"/>.
        /// </summary>
        /// <param name="weakEventListenerHost">
        /// The <see cref="IWeakEventListenerHost"/>.
        /// </param>
        /// <returns>
        /// The <see cref="IFullQualifiedNameFactory"/>.
        /// </returns>
        public IFullQualifiedNameFactory Register(IWeakEventListenerHost weakEventListenerHost)
        {
            // Must be called before Create or CreateLazy, because every observer is registered on
            // this host when the list is built.
            this.eventListenerHost = weakEventListenerHost;

            return this;
        }

        /// <summary>
        /// The implementation of <see cref="IFullQualifiedNameFactory.CreateLazy"/>.
        /// </summary>
        /// <returns>
        /// The <see cref="Lazy{TEntityName}"/>
        /// </returns>
        public Lazy<string> CreateLazy()
        {
            // The chain is collected and observed only on first access to Value. After that,
            // updates arrive through the setter, not through this Lazy.
            return new Lazy<string>(() =>
            {
                this.InitLinkedListOfEntities();

                this.CreateObservedInstances();

                return this.CreateFullQualifiedNameStringRepresentation();
            });
        }

        /// <summary>
        /// Builds the chain, wires the observers and pushes the first name through the setter
        /// straight away.
        /// </summary>
        public void Create()
        {
            this.InitLinkedListOfEntities();

            this.CreateObservedInstances();

            this.setProperty(this.CreateFullQualifiedNameStringRepresentation());
        }

        private void InitLinkedListOfEntities()
        {
            // not using lazy load here - otherwise problems with undefined localization loaders
            // due to death references of subscribers
            var entities = this.addressingScheme.CollectLogicalNamesWithinDataModel(this.leaf).OfType<IEntityModel>()
                .Where(entity => !this.skip(entity));

            // Each run replaces the list, so calling Create again builds a new set of observers
            // and registers them on the host.
            this.listOfEntities =
                new LinkedList<LocalizerMapping>(entities.Select(this.CreateObservedLocalizationEntry));
        }

        /// <summary>
        /// Wraps one entity and rebuilds the whole name whenever its localized result changes. The
        /// final false argument is passed on to the observer factory unchanged.
        /// </summary>
        private LocalizerMapping CreateObservedLocalizationEntry(IEntityModel entity)
        {
            var localizationEntry = new LocalizerMapping(entity);

            // observables
            PropertyObserverFactory
                .CreateStatic(localizationEntry, () => localizationEntry.LocalizedResult, ignore => this.setProperty(this.CreateFullQualifiedNameStringRepresentation()), false)
                .Register(this.eventListenerHost);

            return localizationEntry;
        }

        private void CreateObservedInstances()
        {
            // Walks from the first entity to the leaf, so a node's Previous holds the entity just
            // before it in the chain.
            for (var trackBackNode = this.listOfEntities.First; trackBackNode != null; trackBackNode = trackBackNode.Next)
            {
                var entity = trackBackNode.Value.NamedEntity;

                var resultObserver = trackBackNode.Value;

                if (entity is IDataPointModel)
                {
                    var dataPoint = trackBackNode.Value.NamedEntity as IDataPointModel;

                    if (entity is IDeviceDataPointModel)
                    {
                        // A device data point is localized together with the entity just before
                        // it, which is cast to a channel. This cast throws if that entity is not a
                        // channel; if the data point is first in the list, the channel is null.
                        var channel = (IChannelModel)trackBackNode.Previous?.Value.NamedEntity;

                        var loader = this.createLocalizationLoader()
                            .Load(channel, dataPoint)
                            .OnLoadedUpdate(resultObserver.UpdateResult)
                            .Register(this.eventListenerHost);

                        trackBackNode.Value.CreateLocalizationObject(loader, this.eventListenerHost);

                        continue;
                    }

                    // KNX data points get no localization object here; their display name reaches
                    // the mapping only through UpdateResult.
                    if (entity is IKnxDataPointModel)
                    {
                        this.createKnxGroupAddressDisplayNameObserver()
                            .Observe((IKnxDataPointModel)entity)
                            .OnDiplayNameChanged(resultObserver.UpdateResult)
                            .Register(this.eventListenerHost);
                        continue;
                    }

                    // Data points that are neither device nor KNX data points fall back to plain
                    // entity name observation.
                    var entityNameResolver = this.createEntityNameObserver().Observe(entity)
                        .OnEntityNameChanged(resultObserver.UpdateResult)
                        .Register(this.eventListenerHost);

                    trackBackNode.Value.CreateLocalizationObject(entityNameResolver, this.eventListenerHost);

                    continue;
                }

                if (entity is IChannelModel)
                {
                    var channel = trackBackNode.Value.NamedEntity as IChannelModel;

                    // Channels are refreshed both when their localization loads and when their
                    // name changes.
                    var loader = this.createLocalizationOriginsLoader()
                        .Load(channel)
                        .OnLoadedAndNameChangedUpdate(resultObserver.UpdateResult)
                        .Register(this.eventListenerHost);

                    trackBackNode.Value.CreateLocalizationObject(loader, this.eventListenerHost);

                    continue;
                }

                var entityNameObserver = this.createEntityNameObserver()
                    .Observe(entity)
                    .OnEntityNameChanged(resultObserver.UpdateResult)
                    .Register(this.eventListenerHost);

                trackBackNode.Value.CreateLocalizationObject(entityNameObserver, this.eventListenerHost);
            }
        }

        private string CreateFullQualifiedNameStringRepresentation()
        {
            var preceedingItem = this.listOfEntities.Last();

            var locations =
                this.listOfEntities.TakeWhile(item => item != preceedingItem).Select(g => g.LocalizedResult);

            var locationsResult = string.Join(".", locations);

            return preceedingItem.LocalizedResult + "@" + locationsResult;
        }
    }
}
