/*
 * Puts a ManualResetEvent, created unsignalled, behind IManualResetEvent. Before Set, WaitOne
 * returns false once its timeout runs out. After Set, every later WaitOne returns true at once,
 * because nothing here resets it.
 */
using System;
using System.Threading;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class ManualResetEventWrapper : IManualResetEvent
    {
        private ManualResetEvent manualResetEvent;

        public ManualResetEventWrapper()
        {
            manualResetEvent = new ManualResetEvent(false);
        }

        public void Set()
        {
            manualResetEvent.Set();
        }

        public bool WaitOne(TimeSpan fromSeconds)
        {
            return manualResetEvent.WaitOne(fromSeconds);
        }
    }
}
