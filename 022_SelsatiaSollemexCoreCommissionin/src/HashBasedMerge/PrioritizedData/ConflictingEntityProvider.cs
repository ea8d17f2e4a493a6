namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Provides conflicting entities by the conflict list
    /// </summary>
    internal class ConflictingEntityProvider
        : IConflictingEntityProvider
    {
        /// <summary>
        /// Lazy so the merge action list is resolved from the scope when first used, not when this
        /// provider is built.
        /// </summary>
        private readonly Lazy<IMergeActionReadonlyList> mergeActionList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictingEntityProvider"/> class.
        /// </summary>
        /// <param name="scope">Runtime scope object</param>
        public ConflictingEntityProvider(IRuntimeScope scope)
        {
            this.mergeActionList = new Lazy<IMergeActionReadonlyList>(scope.Resolve<IMergeActionReadonlyList>);
        }

        /// <summary>
        /// Gets all conflicts
        /// </summary>
        public IEnumerable<IKey> Conflicts => this.mergeActionList.Value.Where(action => action.IsConflict).Select(action => action.Key);
    }
}
