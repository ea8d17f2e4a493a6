/*
 * A manual-reset signal: Set signals waiters, and WaitOne blocks for up to the given TimeSpan and
 * returns whether the event was signalled.
 */
using System;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IManualResetEvent
    {
        void Set();
        bool WaitOne(TimeSpan fromSeconds);
    }
}
