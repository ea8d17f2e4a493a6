/*
 * Runs a data export and copies the exported stream into a caller-supplied output stream,
 * reporting progress through the inherited Progress state. ExecuteAsync starts a task that sets
 * IsRunning, waits on the export service in ExecuteRequest, then copies the result in
 * HandleResponseResult. Value steps through 33, 66 and 100 along the way. A faulted export is
 * rethrown as its inner exception instead of an AggregateException, and IsRunning is cleared in a
 * finally block whatever happens.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
    public class DownloadExportOperation : Progress, IDownloadExportOperation
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IDataExportService service;
        private readonly IServiceViewModelCollection serviceViewModelCollection;

        public DownloadExportOperation(ICurrentProjectProvider currentProjectProvider, IDataExportService service, IServiceViewModelCollection serviceViewModelCollection)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.service = service;
            this.serviceViewModelCollection = serviceViewModelCollection;
        }

        public Task ExecuteAsync(Stream containerOutputStream, IDeviceModel device)
        {
            // Passing an empty list means the export service receives an empty URL sequence rather
            // than null.
            return ExecuteAsync(containerOutputStream, device, new List<Tuple<Uri, bool>>()); 
        }

        public Task ExecuteAsync(Stream containerOutputStream, IDeviceModel device, IEnumerable<Tuple<Uri, bool>> urls)
        {
            // Exceptions thrown inside the body fault the returned task, so callers see them when
            // awaiting it.
            return new TaskFactory().StartNew(() =>
            {
                try
                {
                    IsRunning = true;
                    Value = 33;

                    // Value stays at 33 for the whole export because ExecuteRequest blocks until
                    // the service task ends.
                    Task<Stream> executeTaskWithResult = ExecuteRequest(urls);

                    Value = 66;

                    HandleResponseResult(containerOutputStream, executeTaskWithResult);
                    Value = 100;
                }
                finally
                {
                    IsRunning = false;
                }
            });
        }

        private Task<Stream> ExecuteRequest(IEnumerable<Tuple<Uri, bool>> urls)
        {
            Task<Stream> executeTask = null;
            try
            {
                // The export service addresses the configuration service itself; the export URLs are
                // handed on as text.
                executeTask = service.ExportAsync(urls.Select(url => Tuple.Create(url.Item1.ToString(), url.Item2)));
                // Wait throws an AggregateException on fault; the finally block then throws the
                // inner exception, which replaces the AggregateException for the caller.
                executeTask.Wait();
            }
            finally
            {
                HandleCompletedExecuteTaskWithResponseOrError(executeTask);
            }
            return executeTask;
        }

        private void HandleResponseResult(Stream containerOutputStream, Task<Stream> executeTask)
        {
            try
            {
                // The export task has already completed in ExecuteRequest, so Result returns at
                // once, and CopyTo reads the service stream to its end into the output stream from
                // its current position.
                executeTask.Result.CopyTo(containerOutputStream);
                executeTask.Wait();
            }
            finally
            {
                HandleCompletedCopyTaskWithResponseOrError(executeTask);
            }
        }

        private void HandleCompletedExecuteTaskWithResponseOrError(Task<Stream> executeTask)
        {
            // InnerException is the first of the aggregated exceptions; throwing it again starts a
            // new stack trace at this line.
            if (executeTask.IsFaulted && executeTask.Exception != null)
            {
                throw executeTask.Exception.InnerException;
            }
        }

        private void HandleCompletedCopyTaskWithResponseOrError(Task copyTask)
        {
            if (copyTask.IsFaulted && copyTask.Exception != null)
            {
                throw copyTask.Exception.InnerException;
            }
        }
    }
}
