/*
 * Pairs asynchronous responses with the requests that are waiting for them, using the request id.
 * CreateAndAddTask stores a helper that wraps a TaskCompletionSource and hands back its task. Add
 * or ResponseProcessing then finds that helper by request id, removes it and completes the task
 * with the response. A timer fires every ten seconds and aborts helpers older than
 * responseTimeout, and Abort fails every pending task at once. Every read or change of the pending
 * set takes syncObject, because callers and the timer callback can run on different threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Interfaces.GdsApi;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;
using Selsatia.Sollemex.Universal.Logging;
using Newtonsoft.Json;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public class GdsApiSynchronizerTaskService : IGdsApiSynchronizerTaskService, IDisposable
    {
        /// <summary>
        /// Timer period in milliseconds. Together with the cutoff test, a request waits from
        /// responseTimeout up to about responseTimeout plus 10 s before it is aborted; with 30000
        /// that is 30 to 40 s.
        /// </summary>
        private const double TimeoutTimerInterval = 10000d;
        /// <summary>
        /// Guards taskHelperList against callers and the timer callback changing it at the same
        /// time.
        /// </summary>
        private readonly object syncObject = new object();
        /// <summary>
        /// Pending helpers. An entry is removed as soon as it is completed, aborted or timed out,
        /// so a second response with the same id finds nothing and is ignored.
        /// </summary>
        private readonly HashSet<IGdsApiSynchronizerTaskHelper> taskHelperList = new HashSet<IGdsApiSynchronizerTaskHelper>();
        /// <summary>
        /// Milliseconds; it is applied through AddMilliseconds in the timeout check.
        /// </summary>
        private readonly double responseTimeout;
        private readonly ITimer timeoutTimer;

        public GdsApiSynchronizerTaskService(ITimer timer, double responseTimeout)
        {
            this.timeoutTimer = timer;
            this.responseTimeout = responseTimeout;
            // The handler is attached before Start, so the first tick is not missed.
            timeoutTimer.Elapsed += TimeoutTimerOnElapsed;
            timeoutTimer.Interval = TimeoutTimerInterval;
            timeoutTimer.Start();
        }

        /// <summary>
        /// If abortResponse is null, a timeout or Abort faults the returned task; otherwise the
        /// task completes with abortResponse instead.
        /// </summary>
        public Task<T> CreateAndAddTask<T>(IGdsRequest request, IResponse abortResponse)
        {
            var helper = new GdsApiSynchronizerTaskHelper<T>(request, abortResponse);

            lock (syncObject)
            {
                this.taskHelperList.Add(helper);
            }

            return helper.Task;
        }

        public void Add(IResponse response)
        {
            // The response must be an IGdsResponse, or the cast throws. The id comes from the
            // request the response carries.
            ResponseProcessing(response, ((IGdsResponse)response).Request.RequestId);
        }

        public Task<T> Get<T>(string taskId)
        {
            // Looking up the helper also removes it from the set. The result is null when no
            // pending request has this id or when its result type is not T.
            var helper = GetHelperIfResponseFromRequest(taskId) as IGdsApiSynchronizerTaskHelper<T>;
            return helper?.Task;
        }

        public void Abort(Exception exception)
        {
            lock (syncObject)
            {
                // Snapshot with ToArray, because removing from the HashSet while enumerating it
                // would invalidate the enumerator.
                foreach (var gdsApiSynchronizerTaskHelper in this.taskHelperList.ToArray())
                {
                    gdsApiSynchronizerTaskHelper.Abort(exception);
                    taskHelperList.Remove(gdsApiSynchronizerTaskHelper);
                }
            }
        }

        public void Dispose()
        {
            // Only the timer is stopped; tasks still pending are left as they are.
            timeoutTimer?.Stop();
        }

        /// <summary>
        /// The helper is removed before SetResult. A response of the wrong type therefore ends in
        /// Abort through the ArgumentException, and the task does not stay pending.
        /// </summary>
        public void ResponseProcessing(IResponse response, string requestId)
        {
            var helper = GetHelperIfResponseFromRequest(requestId);
            if (helper != null)
            {
                try
                {
                    helper.SetResult(response);
                }
                catch (ArgumentException argumentException)
                {
                    helper.Abort(argumentException);
                }
            }
        }

        /// <summary>
        /// A null id returns null without taking the lock. Ids are compared with string Equals, so
        /// the match is exact and case-sensitive, and the first match is taken out of the set.
        /// </summary>
        private IGdsApiSynchronizerTaskHelper GetHelperIfResponseFromRequest(string requestId)
        {
            if (requestId is not null)
            {
                lock (syncObject)
                {
                    var helper = taskHelperList.FirstOrDefault(helper => helper.Request.RequestId.Equals(requestId));
                    if (helper is not null)
                    {
                        taskHelperList.Remove(helper);
                        return helper;
                    }
                }
            }
            return null;
        }

        private void TimeoutTimerOnElapsed(Object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            lock (syncObject)
            {
                // Cutoff is now minus the timeout. With 5000 ms, a helper created 5 s ago or
                // earlier is aborted.
                var timeoutTime = DateTime.UtcNow.AddMilliseconds(-responseTimeout);
                foreach (var gdsApiSynchronizerTaskHelper in taskHelperList.Where(taskHelper => taskHelper.CreatedDateTime <= timeoutTime)
                                         .ToArray())
                {
                    gdsApiSynchronizerTaskHelper.Abort(new TimeoutException($"Timeout ({responseTimeout})"));
                    taskHelperList.Remove(gdsApiSynchronizerTaskHelper);
                }
            }
        }

        private class GdsApiSynchronizerTaskHelper<T> : IGdsApiSynchronizerTaskHelper<T>
        {
            /// <summary>
            /// RunContinuationsAsynchronously keeps awaiting code from running inline on the
            /// completing thread, which may be inside the syncObject lock here.
            /// </summary>
            private readonly TaskCompletionSource<T> taskCompletionSource =
                new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

            public GdsApiSynchronizerTaskHelper(IGdsRequest request, IResponse abortResponse) : this (request)
            {
                AbortResponse = abortResponse;
                // Exceptions are thrown only when there is no substitute response to complete
                // with.
                ThrownExceptions = abortResponse == null;
            }

            private GdsApiSynchronizerTaskHelper(IGdsRequest request)
            {
                CreatedDateTime = DateTime.UtcNow;
                Request = request;
                // Records whether the creating thread had a SynchronizationContext.
                HasContext = SynchronizationContext.Current is not null;
                ThrownExceptions = true;
            }

            public DateTime CreatedDateTime { get; }

            public Task<T> Task => taskCompletionSource.Task;

            public IGdsRequest Request { get; }

            public bool HasContext { get; }

            private Type ResultType => typeof(T);

            private bool ThrownExceptions { get; }

            private IResponse AbortResponse { get; }

            public void SetResult(IResponse response)
            {
                // Checks with Type.IsInstanceOfType, so subclasses of T and implementations of T
                // are accepted.
                if (!IsInstanceOfType(response))
                {
                    throw new ArgumentException($"Type mismatch - Expected: {ResultType}, Response: {response.GetType()}");
                }

                taskCompletionSource.SetResult((T)response);
            }

            public void Abort(Exception exception)
            {
                // Faults the task with the exception unless an abort response was given; in that
                // case the task completes normally with that response.
                if (ThrownExceptions || AbortResponse is null)
                {
                    taskCompletionSource.SetException(exception);
                }
                else
                {
                    SetResult(AbortResponse);
                }
            }

            public bool IsInstanceOfType(IResponse response)
            {
                return ResultType.IsInstanceOfType(response);
            }
        }
    }
}
