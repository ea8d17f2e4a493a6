using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Builds the association snapshot service from three association sets: device, service and
    /// last commissioning.
    /// </summary>
    public interface ISnapshotServiceFactory
    {
        /// <summary>
        /// Creates an <see cref="IAssociationSnapshotService"/> depending on <paramref name="fromService"/>.
        /// </summary>
        IAssociationSnapshotService Create(IEnumerable<IAssocEntry> fromDevice, IEnumerable<IAssocEntry> fromService, IEnumerable<IAssocEntry> lastCommissioning);
    }
}
