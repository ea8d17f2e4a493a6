/*
 * Builds a name from the given elements, with the existing names passed in alongside them.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Interfaces.Validation
{
    public interface ILogicalNameCreator
    {
        string Create(IEnumerable<string> existingNames, params string[] nameElements);
    }
}
