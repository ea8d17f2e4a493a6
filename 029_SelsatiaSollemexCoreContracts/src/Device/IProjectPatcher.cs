/*
 * Patches the entries of a project zip for a project id and returns the patched entries together
 * with a list of changed entities.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IProjectPatcher
    {
        IProjectPatchingResult PatchProjectZip(IEntries zipFile, string projectId);
    }

    public interface IProjectPatchingResult
    {
        IList<IChangedEntity> Changes { get; set; }
        IEnumerable<Import.IEntry> PatchedProject { get; }
    }
}
