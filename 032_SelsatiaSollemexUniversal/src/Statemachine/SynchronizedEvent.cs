/*
 * Pairs an input event with a task that callers await. The input pump completes the task through
 * SetResult after handling the event, and StopMealyMachine cancels it through Cancel.
 * Continuations run asynchronously, so SetResult does not run awaiting code on the pump thread.
 */
using System;
using System.Timers;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    public class SynchronizedEvent
    {
        private readonly TaskCompletionSource<bool> taskCompletionSource =
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public SynchronizedEvent()
        {
            var timer = new Timer { Interval = TimeSpan.FromSeconds(2).TotalMilliseconds };
            timer.Elapsed += (state, elapsedEventArgs) =>
            {
                if (!taskCompletionSource.Task.IsCompleted)
                {
                    Log.Debug($"Cancelling {InputEvent}");
                    Cancel();
                }
                (state as Timer)?.Stop();
            };
        }

        public Enum InputEvent { get; set; }

        public Task Task => taskCompletionSource.Task;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SynchronizedEvent));

        public override string ToString()
        {
            return $"{InputEvent}";
        }

        /// <summary>
        /// SetResult and Cancel each throw if the task is already complete, so each event must be
        /// completed exactly once.
        /// </summary>
        public void SetResult()
        {
            taskCompletionSource.SetResult(true);
        }

        public void Cancel()
        {
            taskCompletionSource.SetCanceled();
        }
    }
}
