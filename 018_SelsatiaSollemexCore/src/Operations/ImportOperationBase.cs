/*
 * Base for import operations that run on a background worker: Execute marks the operation busy,
 * wires the subclass's Import as the work and its ContinueWith as the completion step, and starts
 * the worker. IsIdle goes false on start and back to true in the worker's DoFinally callback,
 * raising change notifications so bound controls can follow. Subclasses call ExecuteServiceRequest
 * to post a stream with the injected cancellation token, and ShowNotificationInTopRegion to
 * publish the finished message through the event aggregator.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Core.Exceptions;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Operations;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace Selsatia.Sollemex.Core.Operations
{
    public abstract class ImportOperationBase : NotificationObject, IImportOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IRequestCancellationToken requestCancellationToken;
        private readonly IServiceConnector service;
        private readonly IAsynchronousWorker asynchronousWorker;
        /// <summary>
        /// Starts true, so the operation reports idle before the first Execute.
        /// </summary>
        private bool isIdle = true;
        private string importFinishedInfoMessage;

        [SuppressMessage("Microsoft.Usage", "CA2214", MessageId = "System.String.*", Justification = "Called from constructor")]
        protected ImportOperationBase(IServiceConnector service, IRequestCancellationToken requestCancellationToken, IAsynchronousWorker asynchronousWorker, IEventAggregator eventAggregator, string importFinishedInfoMessage)
        {
            this.service = service;
            this.requestCancellationToken = requestCancellationToken;
            this.asynchronousWorker = asynchronousWorker;
            this.EventAggregator = eventAggregator;
            this.importFinishedInfoMessage = importFinishedInfoMessage;
        }
        
        public string FilePath { get; set; }

        public string ImportFinishedInfoMessage
        {
            get
            {
                return this.importFinishedInfoMessage;
            }
            set
            {
                this.importFinishedInfoMessage = value;
            }
        }

        public bool IsIdle
        {
            get
            {
                return this.isIdle;
            }

            private set
            {
                this.isIdle = value;
                this.RaisePropertyChanged(() => this.IsIdle);
            }
        }

        /// <summary>
        /// Set only in the catch block of Execute and never cleared, so a later successful run
        /// keeps the earlier value.
        /// </summary>
        public Exception Exception { get; private set; }

        protected IEventAggregator EventAggregator { get; private set; }

        public void Execute()
        {
            try
            {
                // Set before the worker is wired so IsIdle is already false when the background
                // work begins.
                this.IsIdle = false;

                this.asynchronousWorker.DoWork = this.Import;
                // The result is cast with as, so a worker result that is not an IImportResult
                // reaches ContinueWith as null.
                this.asynchronousWorker.ContinueWith = result =>
                { 
                    this.ContinueWith(result as IImportResult);   
                };

                // Worker errors become an ImportOperationException carrying only the message text,
                // not the original exception.
                this.asynchronousWorker.OnError = e =>
                {
                    throw new ImportOperationException(e.Message);
                };

                this.asynchronousWorker.DoFinally = () => 
                {
                    this.IsIdle = true;
                };

                this.asynchronousWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Failures raised synchronously while wiring or starting the worker are logged and
                // stored in Exception instead of being thrown, and IsIdle is reset so the
                // operation does not stay busy.
                Log.Error(ex.Message, ex);
                this.Exception = ex;

                this.IsIdle = true;
            }
        }

        /// <summary>
        /// Runs on the worker as DoWork; its return value is what ContinueWith receives.
        /// </summary>
        protected abstract IImportResult Import();

        protected abstract void ContinueWith(IImportResult result);

        protected IServiceResponse ExecuteServiceRequest(Uri uri, System.IO.Stream stream, string contentType)
        {
            // Every request made this way shares the one cancellation token injected at
            // construction.
            return this.service.Create(uri, stream, contentType, this.requestCancellationToken, -1);
        }

        protected void ShowNotificationInTopRegion()
        {
            // Publishes the current ImportFinishedInfoMessage at Info level; the property setter
            // can change the text before this call.
            this.EventAggregator.GetEvent<SetInfoMessageEvent>().Publish(
                new SetInfoMessageEventArgs(
                    this.importFinishedInfoMessage,
                    InfoMessageEventLevel.Info));
        }
    }
}
