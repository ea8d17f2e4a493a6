/*
 * Checks whether items may be moved under a target. It runs the project and hierarchy validators,
 * then checks every typed element beneath each item against the corresponding id under the target.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class StructuralMoveService : IStructuralMoveService
    {
        private readonly IRestDataModel restDataModel;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IMoveValidator moveValidator;

        public StructuralMoveService
        (
            IMoveValidator moveValidator,
            IRestDataModel restDataModel,
            IRepositoryFactory repositoryFactory
        )
        {
            this.restDataModel = restDataModel;
            this.repositoryFactory = repositoryFactory;
            this.moveValidator = moveValidator;
        }

        public StructuralMoveService.Result CanMove(IIdObject selfId, params IIdObject[] items)
        {
            // Any item failing either validator forbids the whole move before the repository is
            // opened.
            if (items.FirstOrDefault(so => !moveValidator.ValidateInvolvedProjects(so, selfId)) != null) return Result.Forbidden;
            if (items.Any(so => !moveValidator.ValidateRecursiveHierarchy(so, selfId))) return Result.Forbidden;

            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var originReferencing in items.Select(repository.GetById<IServiceObject>))
                {
                    // For every typed element, EntityHasChildOrAssociation must hold for its
                    // surrogate id and its own id. The first failure forbids the move, and with no
                    // items the result is Move.
                    foreach (var c in repository.GetTypedElementsRecursive(originReferencing))
                    {
                        // Swaps the origin's URI prefix for the target's: target "a/b", origin
                        // "x/y" and element "x/y/z" give "a/b" plus "/z", that is "a/b/z".
                        IIdObject surrogate = new IdObject(selfId.UriString + c.Id.UriString.Substring(originReferencing.Id.UriString.Length));
                        if (!restDataModel.EntityHasChildOrAssociation(surrogate, c.Id))
                        {
                            return Result.Forbidden;
                        }
                    }
                }
            }

            return Result.Move;
        }

        public enum Result
        {
            Move,

            Forbidden
        }
    }
}
