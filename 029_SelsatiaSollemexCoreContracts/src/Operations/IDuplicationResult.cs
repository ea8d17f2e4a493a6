using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    /// <summary>
    /// The result of a duplication.
    /// </summary>
    public interface IDuplicationResult
    {
        /// <summary>
        /// Gets the index of the last duplicated item.
        /// </summary>
        ISmartIndex NewLastItemIndex { get; }
        /// <summary>
        /// Gets the created cross duplicated items.
        /// </summary>
        IEnumerable<IServiceObject> DuplicatedItemsInTarget { get; }
    }
}
