/*
 * Reads a project model out of imported archive entries; visible only inside this assembly.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    internal interface IProjectModelFetcher
    {
        IProjectModel Get(IEnumerable<IEntry> zipFileEntries);
    }
}
