/*
 * Links a component or subcomponent to a location in the repository, taking the two objects in
 * either order. Each association gets the next order index for its location from the inherited
 * per-location cache. Components and subcomponents use different relationship ids.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations
{
    public class CreateComponentToLocationAssociationOperation : CreateOrderedObjectToLocationAssociationOperationBase, ICreateOrderedAssociationOperation
    {
        public bool CanAssociate(IServiceObject source, IServiceObject target)
        {
            return VerifyAssociationTargets<ILocationModel, IComponentModel>(source, target) ||
                VerifyAssociationTargets<ILocationModel, ISubComponentModel>(source, target);
        }

        public void Associate(IRepository repository, IServiceObject source, IServiceObject target)
        {
            // The component case is tried first. Only when neither end is a component does the
            // code fall through to the subcomponent case.
            var component = source as IComponentModel ?? target as IComponentModel;
            if (component != null)
            {
                var location = target as ILocationModel ?? source as ILocationModel;
                // The location becomes the source of the association and the component its target,
                // whichever order they were passed in.
                Associate(repository, location, component, RelationshipIds.LocationHasComponentId, FindLastSmartIndexInLocation(location?.Id));
                return;
            }

            var subComponent = source as ISubComponentModel ?? target as ISubComponentModel;
            var subLocation = target as ILocationModel ?? source as ILocationModel;
            // The index is taken from the cache before Associate runs. If either end is null
            // there, Associate only logs an error, but the location's cached index has already
            // moved on.
            Associate(repository, subLocation, subComponent, RelationshipIds.LocationHasSubcomponentId, FindLastSmartIndexInLocation(subLocation?.Id));
        }
    }
}
