/*
 * Turns merge actions into merge operations with the injected creation delegate, one operation per
 * action.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    internal class MergeOperationFactory : IMergeOperationFactory
    {
        private readonly Func<IMergeAction, IMergeOperation> createMergeOperation;

        public MergeOperationFactory(Func<IMergeAction, IMergeOperation> createMergeOperation)
        {
            this.createMergeOperation = createMergeOperation;
        }

        public IEnumerable<IMergeOperation> Create(IEnumerable<IMergeAction> mergeActions)
        {
            // Select is deferred: operations are built each time the result is enumerated, so
            // enumerating twice creates new operations.
            var mergeOperations = mergeActions.Select(this.createMergeOperation);
            return mergeOperations;
        }
    }
}
