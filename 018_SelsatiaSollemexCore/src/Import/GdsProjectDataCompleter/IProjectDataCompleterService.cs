/*
 * Declares merge-time and import-time operations, each taking the same list of device entries.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter
{
    public interface IProjectDataCompleterService
    {
        void ExecuteOnMerge(IList<IEntry> deviceEntries);

        void ExecuteOnImport(IList<IEntry> deviceEntries);
    }
}
