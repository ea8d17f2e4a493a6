/*
 * Two checks for moving an object under a target collection: both ids must resolve to the same
 * project id, and the target's URI string must not contain the moving object's id.
 */
namespace Selsatia.Sollemex.Core
{
    using Contracts.Validation;
    using ConfigurationServiceClient.Contracts;

    public class MoveValidator : IMoveValidator
    {
        public bool ValidateInvolvedProjects(IIdObject movingServiceObjectId, IIdObject targetCollectionId)
        {
            // Equality uses == on whatever GetProjectId returns.
            return movingServiceObjectId.GetProjectId() == targetCollectionId.GetProjectId();
        }

        public bool ValidateRecursiveHierarchy(IIdObject movingServiceObjectId, IIdObject targetCollectionId)
        {
            // A plain substring test: if the moving object's id appears anywhere in the target's
            // URI, the target is treated as lying inside the moving object, and the move is
            // refused.
            return !(targetCollectionId.UriString.Contains(movingServiceObjectId.Id));
        }
    }
}
