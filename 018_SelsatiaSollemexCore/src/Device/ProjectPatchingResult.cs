/*
 * Plain holder for one patching outcome: the change records and the patched archive entries.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Device
{
    internal class ProjectPatchingResult : IProjectPatchingResult
    {
        public IList<IChangedEntity> Changes { get; set; }

        public IEnumerable<IEntry> PatchedProject { get; set; }
    }
}
