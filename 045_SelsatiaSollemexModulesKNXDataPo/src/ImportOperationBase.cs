/*
 * Runs an import as background work and exposes whether it is running. Execute marks the operation
 * busy, wires the subclass's Import as the worker's job and its ContinueWith as the completion
 * handler, and marks it idle again in the worker's finally step. Subclasses send data through
 * ExecuteServiceRequest and announce completion with ShowNotificationInTopRegion, which publishes
 * the stored finish message.
 */
using System;
using System.IO;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Exceptions;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Prism.Events;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.KNXDataPoint
{
    public abstract class ImportOperationBase : BindableBase, IImportOperation
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IRequestCancellationToken requestCancellationToken;
        private readonly IServiceConnector service;
        private readonly IAsynchronousWorker asynchronousWorker;

        private bool isIdle = true;
        private string importFinishedInfoMessage;

        protected ImportOperationBase(IServiceConnector service, IRequestCancellationToken requestCancellationToken, 
            IAsynchronousWorker asynchronousWorker, IEventAggregator eventAggregator, string importFinishedInfoMessage)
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
            get { return importFinishedInfoMessage; }
            // ShowNotificationInTopRegion reads the field at publish time, so a message set here
            // before completion replaces the one given to the constructor.
            set { importFinishedInfoMessage = value; }
        }

        public bool IsIdle
        {
            get { return isIdle; }
            private set
            {
                isIdle = value;
                // Raises change notification so that anything bound to IsIdle sees the busy and
                // idle transitions.
                OnPropertyChanged(() => IsIdle);
            }
        }

        public Exception Exception { get; private set; }
        protected IEventAggregator EventAggregator { get; private set; }

        public void Execute()
        {
            try
            {
                IsIdle = false;
                asynchronousWorker.DoWork = Import;
                // The result is cast with as, so a worker result that is not an IImportResult
                // reaches ContinueWith as null.
                asynchronousWorker.ContinueWith = (result) => ContinueWith(result as IImportResult);
                asynchronousWorker.OnError = (e) =>
                {
                    // Only the message is carried over; the original exception object and its
                    // stack trace are not attached to the new ImportOperationException.
                    throw new ImportOperationException(e.Message);
                };
                asynchronousWorker.DoFinally = () =>
                {
                    IsIdle = true;
                };
                asynchronousWorker.RunWorkerAsync();
            }
            catch (Exception exception)
            {
                // This handler only sees exceptions thrown synchronously while configuring or
                // starting the worker. It stores the exception in Exception and resets IsIdle so
                // the operation does not stay marked as busy.
                Log.Error(exception.Message, exception);
                Exception = exception;
                IsIdle = true;
            }
        }

        protected abstract IImportResult Import();

        protected abstract void ContinueWith(IImportResult result);

        protected IServiceResponse ExecuteServiceRequest(string uri, Stream stream, string contentType)
        {
            // Every request made through this base passes the same cancellation token that was
            // supplied at construction.
            return service.Create(uri, stream, contentType, requestCancellationToken, -1);
        }

        protected void ShowNotificationInTopRegion()
        {
            EventAggregator.GetEvent<SetInfoMessageEvent>()
                .Publish(new SetInfoMessageEventArgs(importFinishedInfoMessage, InfoMessageEventLevel.Info));
        }
    }
}
