/*
 * Produces a name from the given parts, taking into account the names already in use.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.DataPoints.Interfaces
{
    public interface ILogicalNameCreator
    {
        string Create(IEnumerable<string> existingNames, params string[] nameElements);
    }
}
