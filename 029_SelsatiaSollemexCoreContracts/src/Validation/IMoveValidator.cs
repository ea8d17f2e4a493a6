/*
 * Two boolean checks for a move, each taking the moving object's id and the target collection's
 * id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    public interface IMoveValidator
    {
        bool ValidateInvolvedProjects(IIdObject movingServiceObjectId, IIdObject targetCollectionId);
        bool ValidateRecursiveHierarchy(IIdObject movingServiceObjectId, IIdObject targetCollectionId);
    }
}
