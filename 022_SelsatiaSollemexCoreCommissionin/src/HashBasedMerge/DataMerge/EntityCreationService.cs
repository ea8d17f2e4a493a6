/*
 * Answers whether the current merge will create an entity by looking up the key in the merge
 * action list resolved from the runtime scope.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    internal class EntityCreationService : IEntityCreationService
    {
        private readonly IMergeActionReadonlyList mergeActions;

        public EntityCreationService(IExecutionScope scope)
        {
            this.mergeActions = ((IRuntimeScope)scope).Resolve<IMergeActionReadonlyList>();
        }

        public bool EntityIsGoingToBeCreated(IKey key)
        {
            // True only for an AddEntity action; a missing list or action gives false.
            return ActionType.AddEntity.Equals(this.mergeActions?[key]?.ActionType);
        }
    }
}
