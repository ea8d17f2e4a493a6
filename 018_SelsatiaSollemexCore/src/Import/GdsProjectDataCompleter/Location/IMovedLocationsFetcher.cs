/*
 * From the device entries of an import, returns the XML entries of locations the contract treats
 * as moved.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Location
{
    internal interface IMovedLocationsFetcher
    {
        IEnumerable<IXmlEntry> Execute(IEnumerable<IEntry> deviceEntries);
    }
}
