using System;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Executes a given action delayed for a given time.
    /// </summary>
    public class DelayedOperation
    {
        /// <summary>
        /// Executes a given <paramref name="doIt"/> action using a delay, followed by the final action (if set).
        /// </summary>
        /// <param name="doIt">The action to execute.</param>
        /// <param name="finalAction">The action to execute after the operation. Can be <see langword="null"/>.</param>
        /// <param name="dispatcher">The dispatcher to user.</param>
        /// <param name="useDelay">A function to evaluate if a delay shall be used.</param>
        /// <param name="delay">The delay to use.</param>
        public static void Execute(Action doIt, Action finalAction, Dispatcher dispatcher, Func<bool> useDelay, int delay = 1500)
        {
            // useDelay is evaluated once, when scheduling. ContextIdle means the tick waits until
            // the dispatcher has done higher-priority work, even with zero delay.
            var timer = new DispatcherTimer(TimeSpan.FromMilliseconds(useDelay() ? delay : 0), DispatcherPriority.ContextIdle, (sender, args) =>
            {
                var dispatcherTimer = sender as DispatcherTimer;
                if (dispatcherTimer != null)
                {
                    // Stopping first makes the timer fire only once, even if doIt throws or pumps
                    // the dispatcher.
                    dispatcherTimer.Stop();
                    try
                    {
                        doIt();
                    }
                    finally
                    {
                        // finalAction runs even when doIt throws, and that exception still
                        // propagates on the dispatcher thread.
                        finalAction?.Invoke();
                    }
                }
            }, dispatcher);

            timer.Start();
        }
    }
}
