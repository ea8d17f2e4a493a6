/*
 * Creates a new location under a parent. It assigns a fresh id, stores the template, lets every
 * registered zone service attach its default association, commits once and then reads the stored
 * location back.
 */
namespace Selsatia.Sollemex.Core.Buildings
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Interfaces.Buildings;
    using Selsatia.Sollemex.Universal.Extensions;

    public class LocationService : ILocationService
    {
        private readonly IEnumerable<IZoneService> zoneServiceCollection;

        public LocationService(IEnumerable<IZoneService> zoneServiceCollection)
        {
            this.zoneServiceCollection = zoneServiceCollection;
        }

        public ILocationModel CreateLocation(ILocationModel modelTemplate, ILocationModel parent, IRepository repository)
        {
            // The id is generated from the parent and the location entity type before Create, so
            // the repository receives an object that already has its identity.
            modelTemplate.Id = Repository.CreateNewId(parent, LocationModel.EntityTypeStatic);

            repository.Create(modelTemplate);

            zoneServiceCollection.ForEach(
                zs =>
                    {
                        zs.CreateDefaultAssociation(
                            repository,
                            modelTemplate,
                            parent);
                    });

            // One SaveChanges covers both the location and all zone associations. It passes a
            // change-log resource key and the new entity's name as the log parameter.
            repository.SaveChanges("ChangeLogCreateNewLocation", new LocalizationElement(modelTemplate.EntityName));

            return repository.GetById<ILocationModel>(modelTemplate.Id);
        }
    }
}
