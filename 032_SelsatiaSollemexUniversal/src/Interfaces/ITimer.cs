using System;
using System.Timers;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// A timer that raises Elapsed on a pool thread, implemented by TimerWrapper.
    /// </summary>
    public interface ITimer : IDisposable
    {
        event ElapsedEventHandler Elapsed;

        /// <summary>
        /// In milliseconds.
        /// </summary>
        double Interval { get; set; }

        bool Enabled { get; set; }

        /// <summary>
        /// Whether Elapsed is raised each interval (true) or only once.
        /// </summary>
        bool AutoReset { get; set; }

        void Start();

        void Stop();
    }
}
