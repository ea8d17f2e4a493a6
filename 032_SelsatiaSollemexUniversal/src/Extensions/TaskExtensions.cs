/*
 * Extensions for tasks: running one without awaiting it while logging its fault, awaiting a result
 * within a time limit, and configuring an await on a task that may be null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class TaskExtensions
    {
        private static readonly log4net.ILog Log = Logging.EnUsLogManager.GetLogger(typeof(TaskExtensions));

        /// <summary>
        /// Lets the task run on without awaiting it; a fault is logged instead of going unobserved.
        /// </summary>
        public static void Load(this Task task)
        {
            // OnlyOnFaulted makes the logging continuation run only for a faulted task. Reading
            // t.Exception marks the fault as observed.
            task.ContinueWith(t => Log.Error("A task that was not awaited failed.", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }

        public static async Task<T> WithTimeoutAndException<T>(this Task<T> task, TimeSpan timeout)
        {
            var delayTask = Task.Delay(timeout);
            // WhenAny completes when either the task or the delay finishes first. If the delay
            // wins, a TimeoutException is thrown, but the original task is not cancelled and keeps
            // running.
            if (task == await Task.WhenAny(task, delayTask).ConfigureAwait(false))
            {
                // The task has already finished here. Awaiting it again unwraps its result or
                // rethrows its own exception instead of an AggregateException.
                return await task;
            }

            throw new TimeoutException();
        }

        public static ConfiguredTaskAwaitable<TResult> TryConfigureAwait<TResult>(this Task<TResult> t,
                                                                                  bool continueOnCaptureContext = false)
        {
            // A null task is replaced by one that has already completed with default(TResult).
            // With the default false, the continuation does not return to the captured context.
            return t != null ? t.ConfigureAwait(continueOnCaptureContext) : Task.FromResult(default(TResult)).ConfigureAwait(continueOnCaptureContext);
        }

        public static ConfiguredTaskAwaitable TryConfigureAwait(this Task t, bool continueOnCaptureContext = false)
        {
            return t != null ? t.ConfigureAwait(continueOnCaptureContext) : Task.CompletedTask.ConfigureAwait(continueOnCaptureContext);
        }
    }
}
