/*
 * Lets code attach and detach a handler for the main window's location changes without holding the
 * window itself.
 */
using System;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IMainWindow
    {
        void AttachMoveHandler(EventHandler handleLocationChanged);

        void DetachMoveHandler(EventHandler handleLocationChanged);
    }
}
