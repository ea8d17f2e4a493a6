/*
 * Wraps an HTTP task in a commissioning process that exposes its progress, a cancel flag and any
 * collected errors as bindable properties. The constructor starts Worker, which awaits the given
 * task and, instead of rethrowing, logs a failure and yields a null result. Failures go through
 * OnError, which drops cancellations and merges the remaining exceptions into what Error already
 * holds, raising a change notification for bound views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Multithreading;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class CommissioningProcess : NotifyBindableBase, ICommissioningProcess
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningProcess));
        private AggregateException error;
        private bool canceled;

        public CommissioningProcess(Task<HttpClientResult> task, IProgress progress, Exception exception = null)
        {
            Progress = progress;
            // Awaiting Worker yields null rather than throwing when the task fails, so callers
            // detect failure through Error.
            Worker = LogResultAndException(task);
            if (exception != null)
            {
                // Sets the field directly, so no property-changed notification is raised for this
                // initial exception.
                error = new AggregateException(exception);
            }
        }

        public Task<HttpClientResult> Worker { get; }

        public IProgress Progress { get; }

        public AggregateException Error
        {
            get => error;

            set
            {
                error = value;
                OnPropertyChanged(() => Error);
            }
        }

        public bool Canceled
        {
            get => canceled;

            set
            {
                canceled = value;
                OnPropertyChanged(() => Canceled);
            }
        }

        private void OnError(Exception exception)
        {
            if (exception is AggregateException aggregateException)
            {
                // Flatten unwraps nested aggregates so cancellations at any depth reach the
                // filter; if nothing is left after removing them, Error stays as it was.
                var underlyingException = aggregateException.Flatten().Remove<TaskCanceledException>();
                if (underlyingException.InnerExceptions.Any())
                {
                    Error = MergeCurrentExceptions(underlyingException.InnerExceptions);
                }
            }
            else if (!(exception is OperationCanceledException))
            {
                // Any other single exception is recorded, while a lone OperationCanceledException,
                // including TaskCanceledException, is not treated as an error.
                Error = MergeCurrentExceptions(new[] { exception });
            }
        }

        private AggregateException MergeCurrentExceptions(IEnumerable<Exception> exceptions)
        {
            var exceptionList = new List<Exception>(exceptions);
            if (Error != null && Error.InnerExceptions.Count > 0)
            {
                exceptionList.AddRange(Error.InnerExceptions);
            }
            // New exceptions come first, then earlier ones; existing [A] merged with [B] gives [B,
            // A].
            return new AggregateException(exceptionList);
        }

        private async Task<HttpClientResult> LogResultAndException(Task<HttpClientResult> task)
        {
            HttpClientResult result = null;
            try
            {
                result = await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Error("Commissioning failed", e);
                OnError(e);
            }

            // Stays null when the awaited task throws.
            return result;
        }
    }
}
