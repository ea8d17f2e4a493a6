/*
 * An observable, detachable list of positionable items that can hold a ghost placeholder, added at
 * a given index or at either end and later removed, with GhostIndex giving its position and
 * GetFirst and GetLast reaching the ends.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IGhostPreviewCollection : IDetachable, IList<IPositionable>, IObservableCollection
    {
        ISmartIndex GhostIndex { get; }

        bool HasActiveGhost();

        void AddGhost(ISmartIndex index);

        void AddGhostAtFirstPosition();

        void AddGhostAtLastPosition();

        void RemoveGhost();

        IPositionable GetFirst();

        IPositionable GetLast();
    }
}
