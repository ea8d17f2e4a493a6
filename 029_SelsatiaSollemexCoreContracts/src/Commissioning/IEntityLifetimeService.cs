using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Answers questions against the snapshot of the last commissioning.
    /// </summary>
    public interface IEntityLifetimeService
    {
        /// <summary>
        /// Determines if at least one of the given keys does not exist in the Snapshot of the last Commissioning
        /// </summary>
        bool AnyNewKey(IEnumerable<IKey> keys);

        /// <summary>
        /// Determines if the given key exists in the Snapshot of the last Commissioning
        /// </summary>
        bool ExistedLastCommissioning(IKey keys);
        /// <summary>
        /// Determines if the given key exists in the Snapshot of the last Commissioning
        /// </summary>
        bool ExistedLastCommissioning(string fileName);

        /// <summary>
        /// Whether the object is new in that comparison.
        /// </summary>
        bool EntityIsNew(IServiceObject serviceObject);
    }
}
