/*
 * Wraps a Task<TResult> for data binding. The state properties read straight from the task, and
 * Result falls back to a placeholder until the task runs to completion. A background watcher
 * raises PropertyChanged for the affected properties once a pending task finishes. A callback
 * receives the result once at construction and again on success. A task already finished at
 * construction gets no watcher, so its properties raise no change events.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    public sealed class NotifyTaskCompletion<TResult> : BindableBase, INotifyTaskCompletion<TResult>, INotifyPropertyChanged
    {
        public NotifyTaskCompletion(Task<TResult> task)
            : this(task, default(TResult))
        {
        }

        public NotifyTaskCompletion(Task<TResult> task, TResult valueUntilTaskCompletion)
            : this(task, valueUntilTaskCompletion, value => { })
        {
        }

        private Action<TResult> action = _ => { };

        public NotifyTaskCompletion(Task<TResult> task, TResult valueUntilTaskCompletion, Action<TResult> callOnCompleted)
        {
            this.ValueUntilTaskCompletion = valueUntilTaskCompletion;
            this.action = callOnCompleted;

            this.Task = task;

            // Runs the callback at once with the current Result: the placeholder for a pending
            // task, the real result for one already run to completion. With placeholder 0 and a
            // task that later yields 42, the callback sees 0 here and 42 from WatchTaskAsync.
            this.action(this.Result);

            if (task != null && !task.IsCompleted)
            {
                // The returned task is not awaited; the watcher runs on its own and reports only
                // through property notifications.
                this.WatchTaskAsync(task);
            }
        }

        #region Properties

        public Task<TResult> Task { get; private set; }
        public TResult Result => (this.Task?.Status == TaskStatus.RanToCompletion) ? this.Task.Result : this.ValueUntilTaskCompletion;

        public TResult ValueUntilTaskCompletion { get; set; }

        public TaskStatus Status => this.Task?.Status ?? TaskStatus.Created;

        public bool IsCompleted => this.Task?.IsCompleted ?? false;
        public bool IsNotCompleted => !this.IsCompleted;

        public bool IsSuccessfullyCompleted => this.Task?.Status == TaskStatus.RanToCompletion;

        public bool IsCanceled => this.Task?.IsCanceled ?? false;

        public bool IsFaulted => this.Task?.IsFaulted ?? false;

        public AggregateException Exception => this.Task?.Exception;

        public Exception InnerException => this.Exception?.InnerException;

        public string ErrorMessage => this.InnerException?.Message;

        #endregion

        #region Methods

        private async Task WatchTaskAsync(Task task)
        {
            try
            {
                // Faults and cancellation are swallowed here; the task's own state is read
                // afterwards to choose which properties to announce.
                await task;
            }
            catch
            {
                // Exceptions are ignored
            }

            this.RaisePropertyChanged(() => this.Status, this.RaisePropertyChanged);
            this.RaisePropertyChanged(() => this.IsCompleted, this.RaisePropertyChanged);
            this.RaisePropertyChanged(() => this.IsNotCompleted, this.RaisePropertyChanged);

            if (task.IsCanceled)
            {
                this.RaisePropertyChanged(() => this.IsCanceled, this.RaisePropertyChanged);
            }
            else if (task.IsFaulted)
            {
                this.RaisePropertyChanged(() => this.IsFaulted, this.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.Exception, this.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.InnerException, this.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.ErrorMessage, this.RaisePropertyChanged);
            }
            else
            {
                // Success only: the callback runs before Result is announced, so it receives the
                // final value first.
                this.action(this.Result);

                this.RaisePropertyChanged(() => this.IsSuccessfullyCompleted, this.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.Result, this.RaisePropertyChanged);
            }
        }

        #endregion
    }
}
