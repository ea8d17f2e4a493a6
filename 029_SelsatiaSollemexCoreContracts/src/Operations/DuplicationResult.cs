/*
 * Immutable result of a duplication step, holding the new last item index and the service objects
 * created in the target.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    public class DuplicationResult : IDuplicationResult
    {
        public DuplicationResult(ISmartIndex newLastItemIndex, params IServiceObject[] duplicatedItemsInTarget)
        {
            this.NewLastItemIndex = newLastItemIndex;
            // Because the parameter is params, calling with no objects stores an empty array, not
            // null.
            this.DuplicatedItemsInTarget = duplicatedItemsInTarget;
        }

        public ISmartIndex NewLastItemIndex { get; }

        public IEnumerable<IServiceObject> DuplicatedItemsInTarget { get; }
    }
}
