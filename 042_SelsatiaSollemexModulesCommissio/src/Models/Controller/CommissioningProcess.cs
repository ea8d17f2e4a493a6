/*
 * Wraps a commissioning task that yields an HttpClientResult, and pairs it with the progress
 * object that reports on it. The wrapped Worker awaits the original task and logs any failure. It
 * then records that failure in Error, which raises a change notification, and completes with a
 * null result instead of rethrowing. Cancellations are filtered out, so a canceled task leaves
 * Error unchanged. Each new failure is merged with whatever Error already holds, including an
 * exception passed to the constructor.
 */
namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
    using System;
    using System.Threading.Tasks;
    using ConfigurationServiceClient.Model;
    using log4net;
    using Universal.Http;
    using Universal.Interfaces.Progress;
    using Universal.Logging;
    using System.Linq;
    using System.Collections.Generic;
    using Sollemex.Universal.Extensions;

    public class CommissioningProcess : NotifyPropertyChangedBase, Contracts.ICommissioningProcess
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningProcess));
        /// <summary>
        /// Holds the wrapping task, not the one passed in, so awaiting Worker gives the result or
        /// null and never the caught exception.
        /// </summary>
        private readonly Task<HttpClientResult> worker;
        private readonly IProgress progress;
        private AggregateException error;
        private bool canceled;

        public CommissioningProcess(Task<HttpClientResult> task, IProgress progress, Exception exception = null)
        {
            this.progress = progress;
            // The seed is set before the task is wrapped. An already-faulted task runs the catch
            // in LogResultAndException at once, and OnError merges it into this seed; seeding
            // afterwards would overwrite that merge.
            if (exception != null)
            {
                error = new AggregateException(exception);
            }
            worker = LogResultAndException(task);
        }

        public Task<HttpClientResult> Worker => worker;

        public IProgress Progress => progress;

        public AggregateException Error
        {
            get { return error; }
            set
            {
                error = value;
                RaisePropertyChanged(() => Error);
            }
        }

        public bool Canceled
        {
            get { return canceled; }
            set
            {
                canceled = value;
                RaisePropertyChanged(() => Canceled);
            }
        }

        /// <summary>
        /// An AggregateException is flattened and stripped of TaskCanceledException entries, and is
        /// recorded only if something remains. Any other exception is recorded unless it is an
        /// OperationCanceledException, which includes TaskCanceledException.
        /// </summary>
        private void OnError(Exception exception)
        {
            AggregateException aex = exception as AggregateException;
            if (aex != null)
            {
                aex = aex.Flatten().Remove<TaskCanceledException>();
                if (aex.InnerExceptions.Any())
                {
                    Error = MergeCurrentExceptions(aex.InnerExceptions);
                }
            }
            else if (!(exception is OperationCanceledException))
            {
                Error = MergeCurrentExceptions(new[] { exception });
            }
        }

        /// <summary>
        /// New exceptions come first, then the ones already held: if Error holds [A] and B arrives,
        /// the result is [B, A]. A fresh AggregateException is built each time, so Error is
        /// replaced and notifies.
        /// </summary>
        private AggregateException MergeCurrentExceptions(IEnumerable<Exception> exceptions)
        {
            var allExceptions = new List<Exception>(exceptions);

            if (Error != null && Error.InnerExceptions.Count > 0)
            {
                allExceptions.AddRange(Error.InnerExceptions);
            }

            return new AggregateException(allExceptions);
        }


        /// <summary>
        /// Catches every exception so that failures end up in Error instead of faulting Worker.
        /// </summary>
        private async Task<HttpClientResult> LogResultAndException(Task<HttpClientResult> task)
        {
            HttpClientResult result = null;
            try
            {
                result = await task;
            }
            catch (Exception ex)
            {
                Log.Error("Commissioning failed", ex);
                OnError(ex);
            }
            return result;
        }
    }
}
