/*
 * Exposes, as bindable properties, the name of the location a service object is linked to through
 * the IsLocatedIn association, plus the names of that location's parents. Initialize runs from the
 * constructor. It watches the associated location collection and calls UpdateProperties once at
 * start and again on every change. Each recompute opens and disposes its own repository.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Location
{
    public class LocationInfoHelper : NotifyBindableBase, ILocationInfoHelper
    {
        private readonly IServiceObject model;
        private readonly IRepositoryFactory repositoryFactory;

        public LocationInfoHelper(IServiceObject model, IRepositoryFactory repositoryFactory)
        {
            this.model = model;
            this.repositoryFactory = repositoryFactory;
            Initialize();
        }

        public string OwnLocation
        {
            get => Get<string>();
            set => Set(value);
        }

        public System.Collections.Generic.IEnumerable<string> ParentLocations
        {
            get => Get<System.Collections.Generic.IEnumerable<string>>();
            set => Set(value);
        }

        private void Initialize()
        {
            using var repository = repositoryFactory.CreateRepository();

            var locations = repository.GetAssociatedEntities<ILocationModel>(model, QualifiedNames.Associations.IsLocatedIn);
            // Any change to the association collection triggers a full recompute of both
            // properties, and the observer is registered against this helper.
            new CollectionObserverFactory().Observe(locations).OnChangeDo(_ => UpdateProperties()).Register(this);

            UpdateProperties();
        }

        private System.Collections.Generic.IEnumerable<string> GetParentLocations(IRepository repository, ILocationModel currentLocation)
        {
            // Without a current location there are no parents, so an empty list is returned
            // instead of null.
            if (currentLocation != null)
                return repository.GetParents(currentLocation)
                                  .OfType<ILocationModel>()
                                  .Where(location => location.SubType != Universal.Types.TypedElementSubTypeEnum.Shaft)
                                  .Reverse()
                                  .ToArray()
                                  .Select(location => location.EntityName);

            return new System.Collections.Generic.List<string>();
        }

        private void UpdateProperties()
        {
            using var repository = repositoryFactory.CreateRepository();
            var locations = repository.GetAssociatedEntities<ILocationModel>(model, QualifiedNames.Associations.IsLocatedIn);
            // Only the first associated location counts; with none, OwnLocation becomes null and
            // ParentLocations empty.
            var currentLocation = locations.FirstOrDefault();

            ParentLocations = GetParentLocations(repository, currentLocation);
            OwnLocation = currentLocation?.EntityName;
        }
    }
}
