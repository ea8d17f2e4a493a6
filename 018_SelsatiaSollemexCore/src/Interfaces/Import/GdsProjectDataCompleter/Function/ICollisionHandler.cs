/*
 * Checks a function entry against the device entries for channel collisions and resolves any that
 * it finds.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function
{
    internal interface ICollisionHandler
    {
        void CheckAndResolve(IXmlEntry function, IEnumerable<IEntry> deviceEntries);
    }
}
