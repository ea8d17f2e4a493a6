/*
 * Links a physical device to a location, taking the pair in either order. The location becomes the
 * association's source and the device its target. The association carries the next order index for
 * that location from the inherited cache, so devices added to one location get successive indices.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations
{
    public class CreateDeviceToLocationAssociationOperation : CreateOrderedObjectToLocationAssociationOperationBase, ICreateOrderedAssociationOperation
    {
        public bool CanAssociate(IServiceObject source, IServiceObject target)
        {
            return VerifyAssociationTargets<ILocationModel, IPhysicalDeviceModel>(source, target);
        }

        public void Associate(IRepository repository, IServiceObject source, IServiceObject target)
        {
            var device = source as IPhysicalDeviceModel ?? target as IPhysicalDeviceModel;
            var location = target as ILocationModel ?? source as ILocationModel;
            Associate(repository, location, device, RelationshipIds.LocationHasPhysicalDevice, FindLastSmartIndexInLocation(location?.Id));
        }
    }
}
