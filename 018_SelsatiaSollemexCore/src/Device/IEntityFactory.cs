/*
 * Turns a sequence of import entries into a dictionary of service objects, each keyed by an IKey,
 * so callers can look entities up by key.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Device
{
    internal interface IEntityFactory
    {
        IDictionary<IKey, IServiceObject> Create(IEnumerable<IEntry> projectZip);
    }
}
