/*
 * Assigns a location to a zone through the injected zone service rather than creating a repository
 * association directly. It takes the zone and location in either order.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations
{
    public class CreateLocationToZoneAssociationOperation : CreateAssociationOperationBase, ICreateAssociationOperation
    {
        private readonly IZoneService zoneService;

        public CreateLocationToZoneAssociationOperation(IZoneService zoneService)
        {
            this.zoneService = zoneService;
        }

        public bool CanAssociate(IServiceObject source, IServiceObject target)
        {
            return VerifyAssociationTargets<IZoneModel, ILocationModel>(source, target);
        }

        public void Associate(IRepository repository, IServiceObject source, IServiceObject target)
        {
            var zone = source as IZoneModel ?? target as IZoneModel;
            var location = target as ILocationModel ?? source as ILocationModel;
            // If either end is missing or of another type, the method returns without calling the
            // service, saving or logging anything.
            if (location == null || zone == null)
            {
                return;
            }

            // The location is passed as a one-element array, and the repository is saved right
            // after the service call.
            zoneService.ChangeAssociatedZone(repository, zone, new[] {location});
            repository.SaveChanges();
        }
    }
}
