/*
 * Declares two operations over a list of device entries, one run on import and one on merge.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter
{
    public interface IProjectDataCompleter
    {
        void ExecuteOnImport(IList<IEntry> deviceEntries);

        void ExecuteOnMerge(IList<IEntry> deviceEntries);
    }
}
