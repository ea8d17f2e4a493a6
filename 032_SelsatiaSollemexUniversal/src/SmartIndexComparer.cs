using System.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Sorts positionable items by their smart index, e.g. as a collection view's CustomSort.
    /// </summary>
    public class SmartIndexComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.CompareOrdinal((x as IPositionable)?.SmartIndex?.Value, (y as IPositionable)?.SmartIndex?.Value);
        }
    }
}
