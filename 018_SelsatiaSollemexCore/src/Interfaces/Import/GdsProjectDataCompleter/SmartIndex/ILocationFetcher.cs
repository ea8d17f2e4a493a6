/*
 * Selects the location entries out of all entries and returns them as XML entries for smart-index
 * work.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex
{
    public interface ILocationFetcher
    {
        IEnumerable<IXmlEntry> GetEntries(IEnumerable<IEntry> allEntries);
    }
}
