/*
 * Completes project data from device entries; the import path returns nothing, while the merge
 * path returns an IPatchResult.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Import
{
    public interface IProjectDataCompleter
    {
        void ExecuteOnImport(IEnumerable<IEntry> deviceEntries);

        IPatchResult ExecuteOnMerge(IEnumerable<IEntry> deviceEntries);
    }
}
