/*
 * Collects events passed to OnEvent and hands them to a continuation: When sets a filter, Then
 * sets the action that receives events, and OnFinished sets a callback run once on completion.
 * After completion, events are ignored and Then throws. Accepted events are buffered, so a later
 * Then replays them first. OnEvent, When, Then and OnFinished lock one mutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Promisses;

namespace Selsatia.Sollemex.Universal.Promisses
{
    public class Promise<T> : IPromise<T>, IDisposable
    {
        public void OnEvent(object sender, T argument)
        {
            lock (mutex)
            {
                HandleEvent(sender, argument);
            }
        }

        /// <summary>
        /// A predicate also allows completion without Then: after When(x =&gt; x &gt;
        /// 0).OnFinished(done), OnEvent(s, -1) is dropped, while OnEvent(s, 5) is buffered and runs
        /// done, so a later Then throws.
        /// </summary>
        public IPromise<T> When(Predicate<T> predicate)
        {
            lock (mutex)
            {
                whenPredicate = predicate;
                return this;
            }
        }

        /// <summary>
        /// Replays all buffered events to the new action, then completes the promise if anything
        /// was buffered, even when the replay throws. Example: OnFinished(done), then OnEvent(s, 1)
        /// only buffers; Then(a) calls a(s, 1) and then done.
        /// </summary>
        public IPromise<T> Then(Action<object, T> action)
        {
            lock (mutex)
            {
                if (finished)
                {
                    throw new Exception("promise already finished");
                }

                thenAction = action;
                try
                {
                    FireBufferedEventsToThenAction();
                }
                finally
                {
                    // Only replayed events finish the promise here; with none buffered, it waits
                    // for the first event.
                    if (eventsToBeFired.Any())
                    {
                        FireFinishedAction();
                    }
                }

                return this;
            }
        }

        /// <summary>
        /// Only the latest action is kept. It fires on the next accepted event or Then replay, not
        /// at registration, even when events are already buffered.
        /// </summary>
        public IPromise<T> OnFinished(Action action)
        {
            lock (mutex)
            {
                onFinishedAction = action;
                return this;
            }
        }

        /// <summary>
        /// Uses none of this instance's state. For each Promise&lt;T&gt; in the list, this replaces
        /// any action set earlier with OnFinished. With an empty list nothing is registered and
        /// onAllFinishedAction never runs.
        /// </summary>
        public void OnAllFinished(IEnumerable<IPromise<T>> promisses,
                                  Action<IEnumerable<IPromise<T>>> onAllFinishedAction)
        {
            IList<IPromise<T>> finishedPromissesList = new List<IPromise<T>>();
            List<IPromise<T>> promissesList = promisses.ToList();

            promissesList.Foreach(
                p =>
                p.OnFinished(
                    () =>
                    {
                        bool allFinished;
                        // The callback fires once all the given promises have reported finished.
                        // The list it updates is locked on itself.
                        lock (finishedPromissesList)
                        {
                            finishedPromissesList.Add(p);
                            allFinished = promissesList.All(finishedPromissesList.Contains);
                        }
                        // The joint callback is called outside the lock, in the call that finished
                        // the last promise.
                        if (allFinished)
                        {
                            onAllFinishedAction(promissesList);
                        }
                    }));
        }

        /// <summary>
        /// Marks the promise finished without running onFinishedAction, so later events are dropped
        /// and Then throws.
        /// </summary>
        public void Dispose()
        {
            finished = true;
        }

        #region Private

        private void FireBufferedEventsToThenAction()
        {
            if (eventsToBeFired.Any())
            {
                eventsToBeFired.Foreach(
                    kvp => FireThenAction(kvp.Key, kvp.Value));
            }
        }

        private bool IsWhenRegistered()
        {
            return whenPredicate != null;
        }

        private void HandleEvent(object sender, T args)
        {
            if (finished)
                return;

            if (IsWhenRegistered())
            {
                HandleWithWhen(sender, args);
                return;
            }

            HandleWithoutWhen(sender, args);
        }

        private void HandleWithoutWhen(object sender, T args)
        {
            try
            {
                eventsToBeFired.Add(new KeyValuePair<object, T>(sender, args));
                FireThenAction(sender, args);
            }
            finally
            {
                FireFinishedAction();
            }
        }

        /// <summary>
        /// Rejected events are neither buffered nor able to complete the promise.
        /// </summary>
        private void HandleWithWhen(object sender, T args)
        {
            if (whenPredicate(args))
            {
                try
                {
                    eventsToBeFired.Add(new KeyValuePair<object, T>(sender, args));
                    FireThenAction(sender, args);
                }
                finally
                {
                    FireFinishedAction();
                }
            }
        }

        /// <summary>
        /// Completes only when a finished action exists and When or Then has been set; otherwise
        /// the promise stays open. finished is set after the action returns, so if the action
        /// throws, the promise is not marked finished.
        /// </summary>
        private void FireFinishedAction()
        {
            if (onFinishedAction != null)
            {
                if (whenPredicate != null || thenAction != null)
                {
                    onFinishedAction();
                    finished = true;
                }
            }
        }

        private void FireThenAction(object sender, T e)
        {
            if (thenAction != null)
            {
                thenAction(sender, e);
            }
        }

        /// <summary>
        /// Every accepted event with its sender, in arrival order; nothing in the class removes
        /// entries, so each Then replays all of them.
        /// </summary>
        private readonly IList<KeyValuePair<object, T>> eventsToBeFired = new List<KeyValuePair<object, T>>();
        private Predicate<T> whenPredicate;
        private Action<object, T> thenAction;
        private Action onFinishedAction;
        private bool finished;
        private object mutex = new object();

        #endregion
    }
}
