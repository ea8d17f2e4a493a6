/*
 * Holds the outcome of a difference check and lists the differing values through GetDifferences.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IDifferenceDetectorResult<T>
    {
        IEnumerable<T> GetDifferences();
    }
}
