/*
 * Manages which zone each location belongs to and reads zone associations from the configuration
 * repository. The ChangeAssociatedZone overloads first delete a location's zone association and
 * then link the location to the given zone, so each location ends up with that one zone. The
 * recursive variant repeats this down through the child locations. The entry points that take a
 * history key open their own repository, apply all changes and save once, passing the zone name
 * and a comma-separated list of location names. Read methods open a short-lived repository per
 * call, and lookups use the zone-location association by default.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Linq;
using System.Text;

namespace Selsatia.Sollemex.Core.Zones
{
    public class ZoneService : IZoneService
    {
        protected ICurrentProjectProvider ProjectProvider
        {
            get;
            private set;
        }

        protected IRepositoryFactory RepositoryFactory
        {
            get;
            private set;
        }

        public ZoneService(IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider)
        {
            RepositoryFactory = repositoryFactory;
            ProjectProvider = projectProvider;
        }

        public void ChangeAssociatedZone(string expectedHistoryKey, IZoneModel zone, params ILocationModel[] locations)
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                StringBuilder locactionsTextBuilder = new StringBuilder();
                foreach (ILocationModel location in locations)
                {
                    ChangeAssociatedZone(repository, zone, location);
                    locactionsTextBuilder.Append(location.EntityName).Append(", ");
                }
                // One SaveChanges covers all locations; for locations A and B the second history
                // argument is "A, B". With no locations, RemoveLastColon receives an empty builder
                // and Remove throws ArgumentOutOfRangeException.
                repository.SaveChanges(expectedHistoryKey, new LocalizationElement(zone.EntityName), new LocalizationElement(RemoveLastColon(locactionsTextBuilder).ToString()));
            }
        }

        public void ChangeAssociatedZone(IRepository repository, IZoneModel zone, params ILocationModel[] locations)
        {
            foreach (ILocationModel location in locations)
            {
                // Deleting first keeps one zone per location; the new link is created right after.
                repository.DeleteAssociations(location, QualifiedName.ZoneLocationAssociation);
                CreateAssociation(repository, location, zone);
            }
        }

        public void ChangeAssociatedZoneRecursive(string historyKey, IZoneModel zone, params ILocationModel[] locations)
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                StringBuilder locactionsTextBuilder = new StringBuilder();
                foreach (ILocationModel location in locations)
                {
                    // Only the top-level locations are named in the history text, although their
                    // children are reassigned too.
                    ChangeAssociatedZoneRecursiveInternal(repository, zone, location);
                    locactionsTextBuilder.Append(location.EntityName).Append(", ");
                }

                StringBuilder undoText = RemoveLastColon(locactionsTextBuilder);
                repository.SaveChanges(historyKey, new LocalizationElement(zone.EntityName), new LocalizationElement(undoText.ToString()));
            }
        }

        public void CreateAssociation(IRepository repository, IUserModel userModel, IZoneModel zone)
        {
            // Single throws unless the zone has exactly one right over the device-user
            // association; the user is then linked to that right, not to the zone itself.
            IRightModel rightModel = repository.GetAssociationCollection<IRightModel>(zone, QualifiedName.DeviceUserAssociation).Single();
            repository.CreateAssociation(userModel, rightModel, QualifiedName.DeviceUserAssociation);
        }

        public virtual void CreateDefaultAssociation(IRepository repository, ILocationModel modelTemplate, ILocationModel parent)
        {
        }

        public void DeleteAssociation(IRepository repository, IUserModel userModel, IZoneModel zoneModel)
        {
            // Uses the same single right as CreateAssociation, so it also throws when the zone has
            // none or several.
            IRightModel rightModel = repository.GetAssociationCollection<IRightModel>(zoneModel, QualifiedName.DeviceUserAssociation).Single();
            repository.DeleteAssociation<IRightModel>(userModel, rightModel, QualifiedName.DeviceUserAssociation);
        }

        public virtual ModelCollection<TZoneModel> GetAllZones<TZoneModel>() where TZoneModel : class, IZoneModel
        {
            return new ModelCollection<TZoneModel>(new Uri("ZoneUri", UriKind.Relative));
        }

        public TZone GetAssociatedZoneBy<TZone>(IServiceObject serviceObject, Predicate<TZone> predicate) where TZone : class, IZoneModel
        {
            // SingleOrDefault returns null when no associated zone matches and throws when more
            // than one does.
            return GetAssociatedZones<TZone>(serviceObject).SingleOrDefault(zone => predicate(zone));
        }

        public IObservableCollection<T> GetAssociatedZones<T>(IServiceObject serviceObject) where T : class, IServiceObject
        {
            return GetAssociatedZonesByName<T>(serviceObject, QualifiedName.ZoneLocationAssociation);
        }

        public virtual IObservableCollection<IZoneModel> GetAssociatedZones(IUserModel model)
        {
            return new SelsatiaObservableCollection<IZoneModel>();
        }

        public IObservableCollection<T> GetAssociatedZonesByItsLocation<T>(IServiceObject model) where T : class, IServiceObject
        {
            if (!ProjectProvider.IsProjectOpen())
            {
                // With no open project the result is null, not an empty collection.
                return null;
            }
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                IObservableCollection<ILocationModel> buildings = repository.GetAssociationCollection<ILocationModel>(model, QualifiedName.DeviceLocationAssociation);
                // Only the first location associated with the model over the device-location
                // association is used; without one the result is null.
                var locationModel = buildings.FirstOrDefault();
                return locationModel == null ? null : GetAssociatedZones<T>(locationModel);
            }
        }

        public T GetAssociatedZonesByName<T>(IServiceObject serviceObject, QualifiedName associationName, Predicate<T> predicate) where T : class, IServiceObject
        {
            // Unlike GetAssociatedZoneBy, this takes the first match and does not throw when
            // several zones match.
            return GetAssociatedZonesByName<T>(serviceObject, associationName).FirstOrDefault(zone => predicate(zone));
        }

        public IObservableCollection<T> GetAssociatedZonesByName<T>(IServiceObject serviceObject, QualifiedName associationName) where T : class, IServiceObject
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                return repository.GetAssociationCollection<T>(serviceObject, associationName);
            }
        }

        public TZoneModel GetZoneBy<TZoneModel>(Predicate<TZoneModel> predicate) where TZoneModel : class, IZoneModel
        {
            // Searches the collection that GetAllZones returns, so an override of that method
            // changes the zones found here; the result is the first match or null.
            return GetAllZones<TZoneModel>().FirstOrDefault(z => predicate(z));
        }

        public void UpdateZone(IZoneModel zone)
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                repository.Update<IZoneModel>(zone);
                repository.SaveChanges("ChangeLogUpdateZone", new LocalizationElement(zone.EntityName));
            }
        }

        protected void CreateAssociation(IRepository repository, ILocationModel location, IZoneModel zone)
        {
            repository.CreateAssociation(location, zone, QualifiedName.ZoneLocationAssociation);
        }

        /// <summary> Removes the last two symbols which are ", " </summary>
        private static StringBuilder RemoveLastColon(StringBuilder locactionsTextBuilder)
        {
            // Cuts the final two characters in place and returns the same builder: "A, B, "
            // becomes "A, B".
            StringBuilder undoText = locactionsTextBuilder.Remove(locactionsTextBuilder.Length - 2, 2);
            return undoText;
        }


        private void ChangeAssociatedZoneRecursiveInternal(IRepository repository, IZoneModel zone, ILocationModel locationModel)
        {
            ChangeAssociatedZone(repository, zone, locationModel);

            ModelCollection<ILocationModel> locations = repository.GetChildCollection<ILocationModel>(locationModel, QualifiedName.DeviceLocationAssociation);
            // Children are found over the device-location association and each is handled depth
            // first with the same repository, so the caller saves everything together.
            locations.ForEach(child => ChangeAssociatedZoneRecursiveInternal(repository, zone, child));
        }
    }
}
