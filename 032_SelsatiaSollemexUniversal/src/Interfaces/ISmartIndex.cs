using System;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Sortable position of an item among its siblings. Values compare as ordinal strings, so a
    /// new position can always be found between two others.
    /// </summary>
    public interface ISmartIndex : IComparable
    {
        string Value { get; set; }

        /// <summary>
        /// Moves the index between the two neighbours; a null neighbour means the list's end.
        /// </summary>
        void SetNewIndex(ISmartIndex predecessor, ISmartIndex successor);

        void SetNewIndex(IPositionable predecessor, IPositionable successor);
    }
}
