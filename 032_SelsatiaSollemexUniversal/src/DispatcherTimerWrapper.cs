using System;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// <see cref="IDispatcherTimerWrapper"/> over a DispatcherTimer of the creating thread.
    /// </summary>
    public class DispatcherTimerWrapper : IDispatcherTimerWrapper
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();

        public event EventHandler Tick
        {
            add { timer.Tick += value; }
            remove { timer.Tick -= value; }
        }

        public TimeSpan Interval
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }
    }
}
