/*
 * Links a function to a location through the locations-and-channel-views association. Either
 * argument may be the function or the location. CanAssociate leaves the type check to the base
 * class. Associate sorts out the two roles and hands them to the base Associate, together with an
 * index from FindLastSmartIndexInLocation.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations
{
    public class CreateFunctionToLocationAssociationOperation : CreateOrderedObjectToLocationAssociationOperationBase, ICreateOrderedAssociationOperation
    {
        public bool CanAssociate(IServiceObject source, IServiceObject target)
        {
            return VerifyAssociationTargets<ILocationModel, IFunctionModel>(source, target);
        }

        public void Associate(IRepository repository, IServiceObject source, IServiceObject target)
        {
            // Each role is tried on its usual side first and then on the other, so a swapped
            // source and target still resolve. If neither object has the type, the variable is
            // null, and location?.Id then passes a null id rather than throwing.
            var function = source as IFunctionModel ?? target as IFunctionModel;
            var location = target as ILocationModel ?? source as ILocationModel;

            Associate(repository, location, function, QualifiedName.LocationsAndChannelViewsAssociation, FindLastSmartIndexInLocation(location?.Id));
        }

    }
}
