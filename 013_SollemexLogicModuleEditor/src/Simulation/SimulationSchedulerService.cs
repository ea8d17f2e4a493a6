/*
 * Schedules callbacks for the simulation, driven by a time emitter that can be paused, scaled, set
 * or synced. Callbacks are kept in a list sorted by due time, each due time holding token/action
 * pairs. Start launches RunScheduler on a background thread. There, GetWaitTimeOrAction either
 * returns the real delay until the earliest due time, or removes that entry and returns its
 * actions. The thread sleeps on an AutoResetEvent that each change signals, so the wait is
 * recomputed. While time is stopped, ExecuteNextAction lets a caller step: it jumps the clock to
 * the earliest entry and runs one action. The list is always accessed under a lock on it, and
 * actions run outside that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Threading;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.Proxies;
using LogicModule.ObjectModel;

namespace Sollemex.LogicModule.Editor.Simulation
{
    /// <summary>
    /// Service for NodeModels to schedule actions for the simulation engine.
    /// </summary>
    public class SimulationSchedulerService : MarshalByRefObjectDisposableBase, IInternalSchedulerService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SimulationSchedulerService));

        /// <summary>
        /// Sorted by due time, so index 0 is always the earliest entry, which First and RemoveAt(0)
        /// rely on. Actions sharing a due time run in the order they were added.
        /// </summary>
        private readonly SortedList<DateTime, List<KeyValuePair<SchedulerToken, Action>>> actions;
        private readonly ITimeEmitter timeEmitter;
        /// <summary>
        /// Auto-reset: one Set wakes the waiting scheduler thread once. A Set made while the thread
        /// is busy is remembered and makes its next wait return at once.
        /// </summary>
        private readonly AutoResetEvent waitHandle = new AutoResetEvent(false);
        /// <summary>
        /// Read by the scheduler loop's condition and before running actions; Stop and Dispose
        /// clear it.
        /// </summary>
        private bool isRunning;
        private Thread schedulerThread;

        /// <summary>
        /// Constructor for <see cref="SimulationSchedulerService"/>.
        /// </summary>
        /// <param name="timeEmitter">The <see cref="ITimeEmitter"/> to use for the service</param>
        public SimulationSchedulerService(ITimeEmitter timeEmitter)
        {
            // A null emitter is replaced by a default TimeEmitter.
            this.timeEmitter = timeEmitter ?? new TimeEmitter();
            actions = new SortedList<DateTime, List<KeyValuePair<SchedulerToken, Action>>>();
        }

        /// <summary>
        /// Gets if the service has any actions.
        /// </summary>
        public bool HasActions => actions.Count > 0;

        /// <summary>
        /// Gets the local DateTime now of the service.
        /// </summary>
        public DateTime Now => timeEmitter.Now.ToLocalTime();

        /// <summary>
        /// Executes next action of the service.
        /// </summary>
        public void ExecuteNextAction()
        {
            // Precondition: at least one entry (check HasActions), because First throws on an
            // empty list.
            Action callback = null;

            lock (actions)
            {
                var next = actions.First();
                // Moves the clock to the earliest due time. RemoveOlderEntries drops only keys
                // strictly earlier, so this entry survives. Re-entering the lock is allowed
                // because Monitor locks are reentrant.
                SetDate(next.Key);

                // Steps only while time is stopped; otherwise only the date moves. Just the first
                // action for this due time runs, and the key is removed once its list is empty.
                if (timeEmitter.IsStopped && next.Value.Count > 0)
                {
                    callback = next.Value[0].Value;
                    next.Value.RemoveAt(0);
                    if (next.Value.Count == 0)
                    {
                        actions.RemoveAt(0);
                    }
                }
            }

            // Invoked outside the lock so the callback and other threads can schedule or remove
            // actions meanwhile.
            if (callback != null)
            {
                callback();
            }
        }

        /// <inheritdoc />
        public SchedulerToken InvokeAt(DateTime dueTime, Action action)
        {
            // Converted to universal time before becoming the key.
            return Add(dueTime.ToUniversalTime(), action);
        }

        /// <inheritdoc />
        public SchedulerToken InvokeIn(TimeSpan delay, Action action)
        {
            // The delay counts from the emitter's simulated time, not the wall clock.
            return Add(timeEmitter.Now.Add(delay), action);
        }

        /// <summary>
        /// Pauses the time.
        /// </summary>
        public void Pause()
        {
            timeEmitter.StopTime();
        }

        /// <inheritdoc />
        public bool Remove(SchedulerToken schedulerToken)
        {
            // Every due time is scanned because a token does not record its due time.
            var hasRemoved = false;

            lock (actions)
            {
                // Empty keys are collected and removed after the loop, because the SortedList
                // cannot be changed while it is enumerated.
                var emptyDueTimes = new List<DateTime>();

                foreach (var action in actions)
                {
                    var removeCount = action.Value.RemoveAll(action1 => action1.Key.Equals(schedulerToken));
                    hasRemoved |= removeCount > 0;
                    if (action.Value.Count == 0)
                    {
                        emptyDueTimes.Add(action.Key);
                    }
                }

                foreach (var emptyDueTime in emptyDueTimes)
                {
                    actions.Remove(emptyDueTime);
                }
            }

            // Wakes the scheduler so it recomputes its wait in case the earliest entry was
            // removed.
            waitHandle.Set();

            return hasRemoved;
        }

        /// <summary>
        /// Removes all actions.
        /// </summary>
        public void RemoveAll()
        {
            lock (actions)
            {
                actions.Clear();
            }

            waitHandle.Set();
        }

        /// <summary>
        /// Resumes time.
        /// </summary>
        public void Resume()
        {
            timeEmitter.ResumeTime();
            waitHandle.Set();
        }

        /// <summary>
        /// Sets date.
        /// </summary>
        /// <param name="now">Current time</param>
        public void SetDate(DateTime now)
        {
            timeEmitter.SetTime(now);
            RemoveOlderEntries(now);
            waitHandle.Set();
        }

        /// <summary>
        /// Sets factor.
        /// </summary>
        /// <param name="value">The factor.</param>
        public void SetFactor(double value)
        {
            // Zero or negative factors are rejected before reaching the emitter.
            if (value <= 0)
            {
                throw new ArgumentException(@"Factor must be positive", "value");
            }

            timeEmitter.SetFactor(value);
            waitHandle.Set();
        }

        /// <summary>
        /// Starts service.
        /// </summary>
        public void Start()
        {
            isRunning = true;
            // Background thread, so it does not keep the process alive; each Start call creates a
            // new one.
            schedulerThread = new Thread(RunScheduler)
            {
                IsBackground = true
            };
            schedulerThread.Start();
        }

        /// <summary>
        /// Stops service.
        /// </summary>
        public void Stop()
        {
            // RemoveAll's signal wakes the thread. Its continue jumps to the loop condition, which
            // now fails, so the thread exits.
            isRunning = false;
            RemoveAll();
        }

        /// <summary>
        /// Synchronizes service with real time.
        /// </summary>
        public void SyncWithRealTime()
        {
            timeEmitter.SyncTime();
            // Entries whose due time has already passed in the synced time are discarded, not run.
            RemoveOlderEntries(timeEmitter.Now);
            waitHandle.Set();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }

            RemoveAll();

            if (waitHandle != null)
            {
                // Wakes the thread before the handle is disposed. A later WaitOne on the disposed
                // handle throws ObjectDisposedException, which ends the loop.
                waitHandle.Set();
                waitHandle.Dispose();
            }

            var thread = schedulerThread;
            if (thread != null)
            {
                isRunning = false;
                // Gives the thread 100 ms to finish its current pass before aborting it.
                if (!thread.Join(100))
                {
                    thread.Abort();
                }
            }
        }

        private SchedulerToken Add(DateTime dueTime, Action action)
        {
            // Each scheduled action gets a fresh token, which Remove matches with Equals.
            var schedulerToken = new SchedulerToken();

            lock (actions)
            {
                if (!actions.ContainsKey(dueTime))
                {
                    actions.Add(dueTime, new List<KeyValuePair<SchedulerToken, Action>>());
                }

                actions[dueTime].Add(new KeyValuePair<SchedulerToken, Action>(schedulerToken, action));

                waitHandle.Set();

                return schedulerToken;
            }
        }

        private TimeSpan GetWaitTimeOrAction(out Action[] nextActions)
        {
            TimeSpan timeSpan;

            lock (actions)
            {
                // With no entries or with time stopped, the thread waits up to an hour or until
                // signalled.
                if (actions.Count > 0 && !timeEmitter.IsStopped)
                {
                    var next = actions.First();

                    // The remaining simulated time to the earliest entry is turned into real
                    // waiting time by the emitter.
                    timeSpan = timeEmitter.GetRealTimeSpan(next.Key.Subtract(timeEmitter.Now));
                    if (timeSpan > TimeSpan.Zero)
                    {
                        nextActions = null;
                    }
                    else
                    {
                        timeSpan = TimeSpan.Zero;
                        // The due entry is removed and its actions copied so they can run outside
                        // the lock.
                        actions.RemoveAt(0);

                        nextActions = new Action[next.Value.Count];

                        for (int i = 0; i < nextActions.Length; i++)
                        {
                            nextActions[i] = next.Value[i].Value;
                        }
                    }
                }
                else
                {
                    nextActions = null;
                    timeSpan = TimeSpan.FromHours(1);
                }
            }

            return timeSpan;
        }

        private void RemoveOlderEntries(DateTime now)
        {
            lock (actions)
            {
                // Keys equal to now are kept; only strictly older ones are dropped.
                while (actions.Count > 0 && actions.First().Key < now)
                {
                    actions.RemoveAt(0);
                }
            }
        }

        private void RunScheduler()
        {
            do
            {
                try
                {
                    Action[] nextActions;

                    var waitTime = GetWaitTimeOrAction(out nextActions);

                    if (waitTime > TimeSpan.Zero)
                    {
                        try
                        {
                            // WaitOne rejects timeouts above int.MaxValue milliseconds, so very
                            // long waits are clamped.
                            if (waitTime.TotalMilliseconds > int.MaxValue)
                            {
                                waitHandle.WaitOne(int.MaxValue);
                            }
                            else
                            {
                                waitHandle.WaitOne(waitTime);
                            }

                            continue;
                        }
                        catch (ObjectDisposedException)
                        {
                            break;
                        }
                    }

                    // nextActions is non-null here, since a zero wait only comes with removed
                    // actions. Actions are dropped if the service was stopped meanwhile.
                    if (isRunning)
                    {
                        foreach (var nextAction in nextActions)
                        {
                            // Each action is isolated so one failure does not skip the rest or
                            // kill the thread.
                            try
                            {
                                nextAction();
                            }
                            catch (ObjectDisposedException)
                            {
                                Log.Debug(@"Resources disposed");
                            }
                            catch (RemotingException)
                            {
                                // Proxy disposed.
                            }
                            catch (Exception ex)
                            {
                                Log.Error(@"A logic node threw an exception while executing a scheduled action", ex);
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Raised by the Abort in Dispose; ends the loop.
                    break;
                }
            }
            while (isRunning);
            // Cleared on exit so Dispose finds no thread to join.
            schedulerThread = null;
        }
    }
}
