/*
 * Runs a Mealy-style state machine on two background threads. ExecuteTransitionAsync wraps each
 * input event in a SynchronizedEvent and queues it. The input pump thread takes events one at a
 * time, finds the transition matching the event and the current state, updates CurrentState and
 * queues that transition's output function. A second pump thread takes those output functions and
 * runs each one on the thread pool, bounded by a five-second guard. Derived classes build the
 * machine through the protected constructor, register transitions with AddTransition and end it
 * with StopMealyMachine, which cancels pending events and aborts both threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    public class MealyStateMachineAsync : INotifyPropertyChanged
    {
        /// <summary>
        /// Lookups scan this list in order and take the first entry matching both Name and Current.
        /// AddTransition rejects duplicates of that pair, so at most one entry can match.
        /// </summary>
        private readonly IList<IMealyTransitionAsync> transitions = new List<IMealyTransitionAsync>();

        /// <summary>
        /// Input events waiting for the input pump; each carries the task its caller is awaiting.
        /// </summary>
        private readonly ConcurrentQueue<SynchronizedEvent> inputEventQueue = new ConcurrentQueue<SynchronizedEvent>();
        /// <summary>
        /// Transitions whose state change is already applied but whose output function has not yet
        /// run. The output pump consumes them in queue order.
        /// </summary>
        private readonly ConcurrentQueue<IMealyTransitionAsync> transitionQueue = new ConcurrentQueue<IMealyTransitionAsync>();

        private readonly IList<Thread> threads = new List<Thread>();

        /// <summary>
        /// Each of these is set when an item is queued, so the matching pump wakes before its
        /// one-second timeout. A pump resets its event only after it finds its queue empty.
        /// </summary>
        private readonly ManualResetEvent inputResetEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent outputFunctionResetEvent = new ManualResetEvent(false);

        private readonly ISynchronizationEventFactory synchronizationEventFactory;

        /// <summary>
        /// Both pump threads start here, before any state is assigned. Events handled while
        /// CurrentState is still null find no transition, because Current.Equals(null) is false.
        /// The output pump reads stop through the lambda, so it sees the flag when it changes
        /// later.
        /// </summary>
        protected MealyStateMachineAsync(ISynchronizationEventFactory synchronizationEventFactory)
        {
            this.synchronizationEventFactory = synchronizationEventFactory;
            threads.Add(InputEventPump.Start(inputEventQueue, ExecuteTransitionInternal, inputResetEvent));
            threads.Add(OutputFunctionPump.Start(transitionQueue, ExecuteOutputFunctionOnNewTask, outputFunctionResetEvent, () => stop));
        }

        private Enum currentState;

        protected Enum CurrentState
        {
            get => currentState;
            set
            {
                // Equals is called on the new value, so assigning null throws. PropertyChanged
                // fires only on a real change: setting A twice in a row raises it once.
                bool stateChanged = !value.Equals(currentState);
                currentState = value;
                if (stateChanged)
                {
                    OnPropertyChanged(nameof(CurrentState));
                }
            }
        }

        /// <summary>
        /// Set by StopMealyMachine. After that, new events and transitions are ignored and the
        /// output pump loop exits.
        /// </summary>
        private bool stop;

        public override string ToString()
        {
            return $"{CurrentState}";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The returned task completes once the input pump has handled the event, whether or not a
        /// transition matched. It is cancelled if StopMealyMachine drains the event first. After
        /// stop, nothing is queued and an already completed task is returned.
        /// </summary>
        public virtual Task ExecuteTransitionAsync(Enum newInputEvent)
        {
            if (!stop)
            {
                Log.Debug($"Adding input event {newInputEvent}");
                SynchronizedEvent inputEvent = synchronizationEventFactory.Create(newInputEvent);
                inputEventQueue.Enqueue(inputEvent);
                // Set after Enqueue, so a pump that wakes on the signal already finds the event in
                // the queue.
                inputResetEvent.Set();
                return inputEvent.Task;
            }

            return Task.CompletedTask;
        }

        private class OutputFunctionPump
        {
            private readonly ConcurrentQueue<IMealyTransitionAsync> transitionQueue;
            private readonly Func<IMealyTransitionAsync, Task> executeOutputFunctionOnNewTask;
            private readonly ManualResetEvent functionResetEvent;
            private readonly Func<bool> isStopped;

            private OutputFunctionPump(ConcurrentQueue<IMealyTransitionAsync> transitionQueue, Func<IMealyTransitionAsync, Task> executeOutputFunctionOnNewTask, ManualResetEvent functionResetEvent, Func<bool> isStopped)
            {
                this.transitionQueue = transitionQueue;
                this.executeOutputFunctionOnNewTask = executeOutputFunctionOnNewTask;
                this.functionResetEvent = functionResetEvent;
                this.isStopped = isStopped;
            }

            public static Thread Start(ConcurrentQueue<IMealyTransitionAsync> transitionQueue, Func<IMealyTransitionAsync, Task> executeOutputFunctionOnNewTask, ManualResetEvent functionResetEvent, Func<bool> isStopped)
            {
                return new OutputFunctionPump(transitionQueue, executeOutputFunctionOnNewTask, functionResetEvent, isStopped).StartPump();
            }

            private Thread StartPump()
            {
                var thread = new Thread(TryDequeue) { Name = nameof(OutputFunctionPump), IsBackground = true };
                thread.Start();
                Log.Debug("Started");
                return thread;
            }

            /// <summary>
            /// Each pass waits up to one second for a signal, then runs at most one output
            /// function. The signal is reset only when the queue was seen empty, so a backlog
            /// drains without waiting. Because of ConfigureAwait(false), passes after the first
            /// await may continue on a thread-pool thread rather than on the named thread.
            /// </summary>
            private async void TryDequeue()
            {
                while (!isStopped())
                {
                    try
                    {
                        Log.Debug("PUMPING");
                        functionResetEvent.WaitOne(TimeSpan.FromSeconds(1));
                        bool resetOutputFunctionEvent = await Dequeue().ConfigureAwait(false);
                        if (resetOutputFunctionEvent)
                        {
                            functionResetEvent.Reset();
                        }
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception e)
                    {
                        Log.Error($"Error while dequeuing from output functions", e);
                    }
                }
            }

            /// <summary>
            /// Returns true only when the queue was empty before dequeuing. If TryDequeue loses a
            /// race, it returns false and the loop retries at once without resetting the signal.
            /// </summary>
            private async Task<bool> Dequeue()
            {
                bool sleepIfNothingToDo = transitionQueue.IsEmpty;
                if (!sleepIfNothingToDo)
                {
                    if (transitionQueue.TryDequeue(out IMealyTransitionAsync nextTransition))
                    {
                        Log.Debug("EXECUTING output function");
                        // Awaited, so output functions run one at a time in queue order.
                        await executeOutputFunctionOnNewTask(nextTransition);
                    }
                    else
                    {
                        Log.Debug($"Try dequeued returned false - should retry");
                    }
                }

                return sleepIfNothingToDo;
            }
        }

        private class InputEventPump
        {
            private readonly ManualResetEvent manualReset;
            private readonly ConcurrentQueue<SynchronizedEvent> eventQueue;
            private readonly Action<Enum> executeTransition;

            private InputEventPump(ConcurrentQueue<SynchronizedEvent> queue, Action<Enum> executeTransition, ManualResetEvent manualResetEvent)
            {
                eventQueue = queue;
                this.executeTransition = executeTransition;
                manualReset = manualResetEvent;
            }

            public static Thread Start(ConcurrentQueue<SynchronizedEvent> queue, Action<Enum> executeTransition, ManualResetEvent manualResetEvent)
            {
                return new InputEventPump(queue, executeTransition, manualResetEvent).StartPump();
            }

            private Thread StartPump()
            {
                var thread = new Thread(TryDequeue) { Name = nameof(InputEventPump), IsBackground = true };
                thread.Start();
                return thread;
            }

            /// <summary>
            /// This loop has no stop check; it ends only when the thread is aborted.
            /// </summary>
            private void TryDequeue()
            {
                while (true)
                {
                    try
                    {
                        Log.Debug("PUMPING");
                        manualReset.WaitOne(TimeSpan.FromSeconds(1));
                        bool resetInputEvent = Dequeue();
                        if (resetInputEvent)
                        {
                            manualReset.Reset();
                        }
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception e)
                    {
                        Log.Error($"Error while dequeuing from input events", e);
                    }
                }
            }

            /// <summary>
            /// Handles at most one event per call. The event's task completes only after the
            /// transition and the queuing of its output function are done. Returns true only when
            /// the queue was empty, which tells the caller to reset the wake signal.
            /// </summary>
            private bool Dequeue()
            {
                bool sleepIfNotData = eventQueue.IsEmpty;
                if (!sleepIfNotData)
                {
                    if (eventQueue.TryDequeue(out SynchronizedEvent nextEvent))
                    {
                        Log.Debug($"Handling input event {nextEvent} - current count: {eventQueue.Count}");
                        // Runs ExecuteTransitionInternal on this thread, so transitions are
                        // applied strictly in the order events were queued. If it throws, the loop
                        // logs the error and SetResult is not reached for this event.
                        executeTransition(nextEvent.InputEvent);
                        Log.Debug($"transition {nextEvent} executed: {eventQueue.Count}");
                        nextEvent.SetResult();
                        Log.Debug($"awaiter will continue: {eventQueue.Count}");
                        return sleepIfNotData;
                    }
                    else
                    {
                        Log.Debug($"Try dequeued returned false - should retry");
                    }
                }

                return sleepIfNotData;
            }

            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(InputEventPump));
        }

        /// <summary>
        /// Throws MealyStateMachineException when a transition with the same Name and Current is
        /// already registered. After stop, the call does nothing.
        /// </summary>
        public void AddTransition(IMealyTransitionAsync transition)
        {
            if (!stop)
            {
                bool transitionExists = transitions.Any(t => t.Name.Equals(transition.Name) && t.Current.Equals(transition.Current));
                if (transitionExists)
                {
                    throw new MealyStateMachineException($"Transition with Name '{transition.Name}' and start state '{transition.Current}' already exists!");
                }

                transitions.Add(transition);
            }
        }

        /// <summary>
        /// stop is set first so that no new events are queued. Every event still waiting is then
        /// cancelled, so callers awaiting it see a cancelled task, and finally both pump threads
        /// are aborted.
        /// </summary>
        protected void StopMealyMachine()
        {
            stop = true;
            while (!inputEventQueue.IsEmpty)
            {
                if (inputEventQueue.TryDequeue(out SynchronizedEvent nextEvent))
                {
                    nextEvent.Cancel();
                }
            }

            foreach (Thread thread in threads)
            {
                try
                {
                    thread.Abort();
                }
                catch (Exception)
                {
                    Thread.ResetAbort();
                }
            }
        }

        /// <summary>
        /// Events with no matching transition are dropped, and the state stays unchanged.
        /// </summary>
        private void ExecuteTransitionInternal(Enum inputEvent)
        {
            Log.Debug($"Searching TRANSITION FOR {inputEvent} and {CurrentState}");
            IMealyTransitionAsync transition = transitions.FirstOrDefault(t => t.Name.Equals(inputEvent) && t.Current.Equals(CurrentState));
            if (transition != null)
            {
                ChangeState(transition);
            }
            else
            {
                Log.Debug($"NO TRANSITION FOR {inputEvent} and {CurrentState} FOUND");
            }
        }

        /// <summary>
        /// The state is updated before the output function is checked, so a transition whose
        /// OutputFunction returns null still changes state and then throws. The transition is
        /// queued wrapped in GuardedTransition.
        /// </summary>
        protected virtual void ChangeState(IMealyTransitionAsync transition)
        {
            Log.Debug($"Current state: {CurrentState}");
            CurrentState = transition.Next;
            Log.Debug($"Current state: {CurrentState}");
            Log.Debug("Adding output function");
            if (transition.OutputFunction() == null)
            {
                throw new ArgumentException("OutputFunction");
            }

            transitionQueue.Enqueue(new GuardedTransition(transition));
            // Wakes the output pump.
            outputFunctionResetEvent.Set();
            Log.Debug("Added output function");
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Task.Run with an async delegate returns a task that completes when the function's own
        /// task completes.
        /// </summary>
        private Task ExecuteOutputFunctionOnNewTask(IMealyTransitionAsync task)
        {
            return Task.Run(() => task.OutputFunction().Invoke());
        }

        /// <summary>
        /// Wraps a transition so that its output step finishes after at most five seconds. The
        /// returned task is WhenAny of the function and a delay, so a slow function keeps running
        /// while the pump moves on. Because WhenAny itself completes successfully, a failure inside
        /// the function is not rethrown to the pump.
        /// </summary>
        private class GuardedTransition : IMealyTransitionAsync
        {
            private readonly IMealyTransitionAsync transition;

            public GuardedTransition(IMealyTransitionAsync transition)
            {
                this.transition = transition;
            }

            public Enum Name => transition.Name;

            public Enum Current => transition.Current;

            public Enum Next => transition.Next;

            public Func<Task> OutputFunction() => CreateGuard;

            private Task CreateGuard()
            {
                Task guard = Task.Delay(TimeSpan.FromSeconds(5));
                Task function = transition.OutputFunction().Invoke();
                return Task.WhenAny(guard, function);
            }
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MealyStateMachineAsync));
    }
}
