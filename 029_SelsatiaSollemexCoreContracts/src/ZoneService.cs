/*
 * Reads and changes the zones of the open project and their links to locations, users and access
 * rights, through repositories made by the factory. Reassigning a zone first announces the change
 * through the event aggregator, then replaces each location's existing zone of the same subtype.
 * The string-keyed variants open their own repository and save once with the zone name and a
 * comma-separated list of location names; the repository-taking variants leave saving to the
 * caller. Queries give empty or null results when no project is open. A user's zones are rebuilt
 * whenever that user's full-access rights change.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Functions;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class ZoneService : IZoneService, IWeakEventListenerHost
    {
        /// <summary>
        /// May be null; publishing is then skipped.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        public ZoneService(IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            // Receives the observer registered by GetAssociatedZones for a user, which passes this
            // service as host.
            WeakEventListenerCollection = new WeakEventListenerCollection();
            this.RepositoryFactory = repositoryFactory;
            this.ProjectProvider = projectProvider;
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        protected ICurrentProjectProvider ProjectProvider { get; }

        protected IRepositoryFactory RepositoryFactory { get; }

        public void ChangeAssociatedZone(IRepository repository, IZoneModel zone, params ILocationModel[] locations)
        {
            // No save happens here; the caller owns the repository. Each location gets its own
            // call, so one ChangingZoneEvent is published per location.
            foreach (var location in locations)
            {
                ChangeAssociatedZoneBySubType(repository, zone, location);
            }
        }

        public void ChangeAssociatedZone(string expectedHistoryKey, IZoneModel zone, params ILocationModel[] locations)
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                // Collects location names for the change-log text; locations Hall and Lab give
                // "Hall, Lab, " before trimming.
                var locationsTextBuilder = new StringBuilder();
                foreach (var location in locations)
                {
                    ChangeAssociatedZoneBySubType(repository, zone, location);
                    locationsTextBuilder.Append(location.EntityName).Append(", ");
                }

                // All locations are committed in one save under the caller's history key, with the
                // zone name and the trimmed location list as text.
                repository.SaveChanges(expectedHistoryKey, new LocalizationElement(zone.EntityName, false),
                    new LocalizationElement(RemoveLastColon(locationsTextBuilder).ToString(), false));
            }
        }

        public void ChangeAssociatedZoneBySubType(IRepository repository, IZoneModel zone, params ILocationModel[] locations)
        {
            // Published once for all given locations before any association changes, handing
            // subscribers the repository in use.
            eventAggregator?.GetEvent<ChangingZoneEvent>()?.Publish(new ChangingZoneEventArgs(zone, repository, locations));

            foreach (var location in locations)
            {
                // Only a zone with the new zone's subtype is replaced; zones of other subtypes
                // stay linked to the location.
                Predicate<IZoneModel> zoneWithCorrectSubtypePredicate = (zoneModel) => zoneModel.SubType.Equals(zone.SubType);
                // SingleOrDefault means two linked zones of the same subtype make this throw
                // InvalidOperationException.
                IZoneModel associatedZone = GetAssociatedZoneBy(location, zoneWithCorrectSubtypePredicate, repository);

                if (associatedZone != null)
                {
                    repository.DeleteAssociation(location, associatedZone, QualifiedName.LocationHasZone);
                }

                // Created even when no old zone was found; if the old zone is this same zone, it
                // is first unlinked and then linked again.
                CreateAssociation(repository, location, zone);
            }
        }

        public void ChangeAssociatedZoneRecursive(string historyKey, IZoneModel zone, params ILocationModel[] locations)
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                var locationsTextBuilder = new StringBuilder();
                foreach (var location in locations)
                {
                    // Each location and all of its descendant locations receive the zone, within
                    // one repository and one save.
                    ChangeAssociatedZoneRecursiveInternal(repository, zone, location);
                    locationsTextBuilder.Append(location.EntityName).Append(", ");
                }

                StringBuilder newLocationText = RemoveLastColon(locationsTextBuilder);
                repository.SaveChanges(historyKey, new LocalizationElement(zone.EntityName, false), new LocalizationElement(newLocationText.ToString(), false));
            }
        }

        public void CreateAssociation(IRepository repository, IUserModel userModel, IZoneModel zone)
        {
            // Single requires the zone to have exactly one right under NeededSecurityClearance,
            // otherwise it throws; the user is linked to that right, not to the zone itself.
            IRightModel right = repository.GetAssociatedEntities<IRightModel>(zone, QualifiedName.NeededSecurityClearance).Single();
            repository.CreateAssociation(userModel, right, QualifiedName.FullAccessRight);
        }

        public void CreateAssociation(IRepository repository, ILocationModel location, IZoneModel zone)
        {
            repository.CreateAssociation(location, zone, QualifiedName.LocationHasZone);
        }

        public void DeleteAssociation(IRepository repository, IUserModel userModel, IZoneModel zoneModel)
        {
            // Reverses the user CreateAssociation by removing the user's full-access link to the
            // zone's single clearance right.
            IRightModel right = repository.GetAssociatedEntities<IRightModel>(zoneModel, QualifiedName.NeededSecurityClearance).Single();
            repository.DeleteAssociation(userModel, right, QualifiedName.FullAccessRight);
        }

        public IObservableCollection<TZoneModel> GetAllZones<TZoneModel>()
            where TZoneModel : class, IZoneModel
        {
            // With no open project this returns an empty collection, not null.
            if (!ProjectProvider.IsProjectOpen())
            {
                return new SelsatiaObservableCollection<TZoneModel>();
            }

            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                // The project must have exactly one root zone node, or Single throws; the
                // project's zones are that root's children.
                IZoneModel rootZone = repository.GetChildCollection<IZoneModel>(ProjectProvider.GetCurrentOpenedProject(), QualifiedName.Node)
                    .Single();

                return repository.GetChildCollection<TZoneModel>(rootZone, QualifiedName.Node);
            }
        }

        public TZone GetAssociatedZoneBy<TZone>(IServiceObject serviceObject, Predicate<TZone> predicate, IRepository repo = null)
            where TZone : class, IZoneModel
        {
            // Null when no associated zone matches; more than one match throws.
            return this.GetAssociatedZones<TZone>(serviceObject, repo).SingleOrDefault(zone => predicate(zone));
        }

        public IObservableCollection<T> GetAssociatedZones<T>(IServiceObject serviceObject, IRepository repo = null)
            where T : class, IEntityModel
        {
            // Zones are found through the LocationHasZone association, so the object passed in is
            // expected to be a location.
            return this.GetAssociatedZonesByName<T>(serviceObject, QualifiedName.LocationHasZone, repo);
        }

        public IObservableCollection<T> GetAssociatedZonesByItsLocation<T>(IServiceObject model)
            where T : class, IEntityModel
        {
            // Returns null rather than an empty collection when no project is open, the model is
            // null, or the model has no location.
            if (!ProjectProvider.IsProjectOpen() || model == null)
            {
                return null;
            }

            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                // Goes from the model to its first location under LocationOfDevice, then to that
                // location's zones.
                ILocationModel locationModel = repository.GetAssociatedEntities<ILocationModel>(model, QualifiedName.LocationOfDevice).FirstOrDefault();
                return locationModel != null ? this.GetAssociatedZones<T>(locationModel) : null;
            }
        }

        public IObservableCollection<IZoneModel> GetAssociatedZones(IUserModel user)
        {
            SelsatiaObservableCollection<IZoneModel> zones = new SelsatiaObservableCollection<IZoneModel>();

            using IRepository repository = RepositoryFactory.CreateRepository();
            IObservableCollection<IRightModel> securityAreasFullAccess = repository.GetAssociatedEntities<IRightModel>(user, QualifiedName.FullAccessRight);
            // Rebuilds the zones whenever the user's full-access rights change, using the same
            // repository and result collection.
            new CollectionObserverFactory().Observe(securityAreasFullAccess).OnChangeDo(_ =>
            {
                HandleAssociationsChanged(repository, zones, securityAreasFullAccess);
            }).Register(this);
            // Fills the collection once right away, because the observer only reacts to later
            // changes.
            HandleAssociationsChanged(repository, zones, securityAreasFullAccess);

            return zones;
        }

        public T GetAssociatedZonesByName<T>(IServiceObject serviceObject, QualifiedName associationName, Predicate<T> predicate) where T : class, IEntityModel
        {
            // Gives the first match or null; unlike GetAssociatedZoneBy, several matches do not
            // throw.
            return GetAssociatedZonesByName<T>(serviceObject, associationName).FirstOrDefault(zone => predicate(zone));
        }

        public IObservableCollection<T> GetAssociatedZonesByName<T>(IServiceObject serviceObject, QualifiedName associationName, IRepository repo = null)
            where T : class, IEntityModel
        {
            using (IRepository repository = RepositoryFactory.CreateRepository(repo))
            {
                return repository.GetAssociatedEntities<T>(serviceObject, associationName);
            }
        }

        public TZoneModel GetZoneBy<TZoneModel>(Predicate<TZoneModel> predicate)
            where TZoneModel : class, IZoneModel
        {
            // With no open project GetAllZones is empty, so this returns null.
            return GetAllZones<TZoneModel>().FirstOrDefault(zone => predicate(zone));
        }

        public IEnumerable<TZoneModel> GetZonesBy<TZoneModel>(Predicate<TZoneModel> predicate)
            where TZoneModel : class, IZoneModel
        {
            // Lazy: the predicate runs when the result is enumerated, not during this call.
            return GetAllZones<TZoneModel>().Where(zone => predicate(zone));
        }

        public void UpdateZone(IZoneModel zone)
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                repository.Update(zone);
                // Saved at once under the fixed ChangeLogUpdateZone key, with the zone's name as
                // text.
                repository.SaveChanges("ChangeLogUpdateZone", new LocalizationElement(zone.EntityName, false));
            }
        }

        private static StringBuilder RemoveLastColon(StringBuilder locactionsTextBuilder)
        {
            // Drops the trailing ", " the loops append, so "Hall, Lab, " becomes "Hall, Lab".
            return locactionsTextBuilder.Remove(locactionsTextBuilder.Length - 2, 2);
        }

        private static void HandleAssociationsChanged(IRepository repository, SelsatiaObservableCollection<IZoneModel> zones, IEnumerable<IRightModel> securityAreasFullAccess)
        {
            // Rebuilt from scratch each time, so rights that were removed or reduced drop their
            // zones.
            zones.Clear();
            foreach (var right in securityAreasFullAccess)
            {
                // Only rights granting all of Read, Write and Configure contribute; a right with
                // fewer of these adds nothing.
                if (right.Read && right.Write && right.Configure)
                {
                    zones.Add(repository.GetAssociatedEntities<IZoneModel>(right, QualifiedName.HasAccessTo));
                }
            }
        }

        private void ChangeAssociatedZoneRecursiveInternal(IRepository repository, IZoneModel zone, ILocationModel locationModel)
        {
            // Depth first, parent before children: each child found under the Location association
            // recurses, so the whole subtree gets the zone.
            ChangeAssociatedZoneBySubType(repository, zone, locationModel);
            repository.GetChildCollection<ILocationModel>(locationModel, QualifiedName.Location)
                .ForEach(child => ChangeAssociatedZoneRecursiveInternal(repository, zone, child));
        }

        /// <summary>
        /// Published by ChangeAssociatedZoneBySubType before it changes any location's zone.
        /// </summary>
        public class ChangingZoneEvent : PubSubEvent<ChangingZoneEventArgs>
        {
        }

        public class ChangingZoneEventArgs : EventArgs
        {
            public ChangingZoneEventArgs(IZoneModel zone, IRepository repository, params ILocationModel[] locations)
            {
                // Keeps the array passed in as Locations.
                Locations = locations;
                Repository = repository;
                Zone = zone;
            }

            public IRepository Repository { get; }
            public IZoneModel Zone { get; }
            public ILocationModel[] Locations { get; }
        }
    }
}
