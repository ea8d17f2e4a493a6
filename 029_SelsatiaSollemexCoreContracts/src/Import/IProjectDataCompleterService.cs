/*
 * Service-level completer: the merge run takes no entries and yields several IPatchResult values,
 * while the import run takes a list.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Import
{
    public interface IProjectDataCompleterService
    {
        IEnumerable<IPatchResult> ExecuteOnMerge();

        void ExecuteOnImport(IList<IEntry> deviceEntries);
    }
}
