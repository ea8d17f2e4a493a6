/*
 * Three boolean checks. Each takes a service object and the read-only collection it would join,
 * covering depth, the projects involved and recursive hierarchy.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces.Model
{
    public interface IMoveValidator
    {
        bool ValidateDepth(IServiceObject model, IServiceObjectReadOnlyCollection targetCollection);
        bool ValidateInvolvedProjects(IServiceObject movingServiceObject, IServiceObjectReadOnlyCollection targetCollection);
        bool ValidateRecursiveHierarchy(IServiceObject movingServiceObject, IServiceObjectReadOnlyCollection targetCollection);
    }
}
