/*
 * Declares the conversion of a sequence of merge actions into executable merge operations, one
 * sequence in and one out.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal interface IMergeOperationFactory
    {
        IEnumerable<IMergeOperation> Create (IEnumerable<IMergeAction> mergeActions);
    }
}
