using System;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// A timer that ticks on the UI thread, implemented by DispatcherTimerWrapper.
    /// </summary>
    public interface IDispatcherTimerWrapper
    {
        event EventHandler Tick;

        TimeSpan Interval { get; set; }

        void Start();

        void Stop();
    }
}
