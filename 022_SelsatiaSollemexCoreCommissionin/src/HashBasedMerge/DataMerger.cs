using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ConflictHandling;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    /// <summary>
    /// A class that handles the merging of models and items.
    /// </summary>
    internal class DataMerger : IDataMerger
    {
        private readonly Func<IEnumerable<IMergeAction>, IDataMergeService> createMergeService;
        private readonly Lazy<IMergeActionReadonlyList> changedEntities;

        /// <summary>
        /// Initializes an instance of the <see cref="DataMerger"/> class.
        /// </summary>
        /// <param name="createMergeService"></param>
        /// <param name="scope"></param>
        public DataMerger(Func<IEnumerable<IMergeAction>, IDataMergeService> createMergeService, IRuntimeScope scope)
        {
            this.createMergeService = createMergeService;
            // The list of changed entities is resolved from the scope only when Execute first
            // needs it.
            changedEntities = new Lazy<IMergeActionReadonlyList>(scope.Resolve<IMergeActionReadonlyList>);
        }

        /// <summary>
        /// Main execute for merging the models and items.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="firstTimeCommissioning"></param>
        /// <returns></returns>
        public Task Execute(IConflictHandlerResult result, bool firstTimeCommissioning)
        {
            // On a first commissioning there is nothing to merge, so the list is never resolved.
            if (firstTimeCommissioning) return Task.CompletedTask;
            (changedEntities.Value as IMergeActionList)?.RemoveRedundantDeleteAssociationEntries();
            return MergeAndPersistEntities(changedEntities.Value?.ToArray(), result?.OverwriteDevice ?? false);
        }

        /// <summary>
        /// Merges and persist the items/models.
        /// </summary>
        /// <param name="resultChangedEntities"></param>
        /// <param name="overwriteDevice"></param>
        /// <returns></returns>
        private Task MergeAndPersistEntities(IMergeAction[] resultChangedEntities, bool overwriteDevice)
        {
            // If there is no factory, this returns a completed task. If the change list is null, a
            // null array is passed to the factory.
            return createMergeService?.Invoke(resultChangedEntities).Execute(overwriteDevice) ?? Task.CompletedTask;
        }
    }
}
