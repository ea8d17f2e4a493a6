/*
 * Starts and tracks commissioning for each device. After a project-wide validation, each device
 * gets a chain of tasks: merge project user data, synchronize sub-devices and generate data with
 * the commissioning plug-ins, export that data into a container, download the container to the
 * device, and optionally copy the project onto it. Each step registers a weighted progress step,
 * and these are aggregated and handed to the process. Processes are kept in a map keyed by device
 * model but matched by Id, so commissioning a device again replaces its earlier entry. A second
 * map pairs each process with the token source CancelAsync uses to stop it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Interfaces.Validation;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class CommissioningService : ICommissioningService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningService));        
        
        /// <summary>
        /// Holds the latest process per device. Keys are model instances, but every lookup compares
        /// Id, and UpdateProcessMap keeps at most one key per Id, which keeps the Single calls from
        /// finding two matches.
        /// </summary>
        private readonly IDictionary<IPhysicalDeviceModel, ICommissioningProcess> processMap =
            new Dictionary<IPhysicalDeviceModel, ICommissioningProcess>();

        /// <summary>
        /// Guards every read and write of processMap. GetEquivalentModelFromProcessMap takes no
        /// lock itself and relies on its caller holding this one.
        /// </summary>
        private readonly object processMapMutex = new object();

        /// <summary>
        /// Pairs each device's token source with the process it controls. CancelAsync finds an
        /// entry by process instance, not by key. Entries are removed only by
        /// CreateCancellationTokenSource, when the same model key is commissioned again.
        /// </summary>
        private readonly Dictionary<IPhysicalDeviceModel, Tuple<CancellationTokenSource, 
            ICommissioningProcess>> cancellationTokenMap = new Dictionary<IPhysicalDeviceModel, Tuple<CancellationTokenSource, ICommissioningProcess>>();

        private readonly IValidationService validationService;
        /// <summary>
        /// These factories are invoked once per device process, so each run gets its own container
        /// and operations.
        /// </summary>
        private readonly Func<IDownloadExportContainer> containerCreator;
        private readonly Func<IDownloadExportOperation> exportOperationCreator;
        private readonly IProgressFactory progressFactory;
        private readonly Func<IDownloadOperation> createDownloadOperation;
        private readonly IEnumerable<ICommissioningPlugIn> plugIns;
        private readonly Func<IExportProjectToDeviceOperation> createExportProjectToDeviceOperation;
        /// <summary>
        /// Resolved on first use inside StartPlugInProcessing; that one instance then serves every
        /// device.
        /// </summary>
        private readonly Lazy<ISubDeviceSynchronizationOperation> subDeviceSynchronizationOperation;
        private readonly IStatefulConnectionPool statefulConnectionPool;
        private readonly IProjectUserDataMergeController projectUserDataMergeController;

        /// <summary>
        /// Only stores dependencies; no factory is invoked and the lazy operation is not resolved
        /// until a download is requested.
        /// </summary>
        public CommissioningService(Func<IDownloadExportOperation> exportOperationCreator, IProgressFactory progressFactory,
            Func<IDownloadExportContainer> containerCreator, Func<IDownloadOperation> createDownloadOperation,
            IEnumerable<ICommissioningPlugIn> plugIns, 
            IValidationService validationService,
            Func<IExportProjectToDeviceOperation> createExportProjectToDeviceOperation,
            Lazy<ISubDeviceSynchronizationOperation> subDeviceSynchronizationOperation, IStatefulConnectionPool statefulConnectionPool, IProjectUserDataMergeController projectUserDataMergeController)
        {
            this.exportOperationCreator = exportOperationCreator;
            this.progressFactory = progressFactory;
            this.createDownloadOperation = createDownloadOperation;
            this.plugIns = plugIns;
            this.validationService = validationService;
            this.createExportProjectToDeviceOperation = createExportProjectToDeviceOperation;
            this.containerCreator = containerCreator;
            this.subDeviceSynchronizationOperation = subDeviceSynchronizationOperation;
            this.statefulConnectionPool = statefulConnectionPool;
            this.projectUserDataMergeController = projectUserDataMergeController;
        }
        
        /// <summary>
        /// Validation runs once for the whole request, before any device is touched; only
        /// Error-level messages go into the exception. Each connection is marked as started before
        /// its process is built. processMap is updated only after all processes exist, so a failure
        /// part-way leaves processMap unchanged while earlier connections are already marked.
        /// </summary>
        public async Task<IDictionary<IPhysicalDeviceModel, ICommissioningProcess>> DownloadAsync(IEnumerable<IPhysicalDeviceModel> items)
        {
            bool valid = await validationService.ValidateAsync().ConfigureAwait(false);
            if (!valid)
            {
                Log.Error(Resources.CommissioningValidationExceptionErrorMessage);
                throw new ValidationFailedException(Resources.CommissioningValidationExceptionErrorMessage, validationService.ValidationMessages.Where(message => message.Level == ErrorLevel.Error));
            }

            try
            {
                IDictionary<IPhysicalDeviceModel, ICommissioningProcess> result = new Dictionary<IPhysicalDeviceModel, ICommissioningProcess>();
                // ToList enumerates the input once. Listing the same model instance twice makes
                // result.Add throw, which ends the whole call.
                foreach (IPhysicalDeviceModel item in items.ToList())
                {
                    statefulConnectionPool.GetConnection(item.DeviceId).CommissioningStarted();
                    result.Add(item, CreateCommissioningProcess(item));
                }
                UpdateProcessMap(result);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The blocking wait runs inside a started task, so the returned task completes only after
        /// the cancelled worker has finished.
        /// </summary>
        public Task CancelAsync(IPhysicalDeviceModel model)
        {
            return Task.Factory.StartNew(() =>
            {
                // Finds the entry of the current process for this device, matched by Id as in
                // processMap; a model with no entry has nothing to cancel.
                var process = GetProcess(model);
                var item = cancellationTokenMap.Values.FirstOrDefault(me => me.Item2 == process);
                if (item == null)
                    return;
                // Cancelling the token lets the export and download steps stop at their next
                // check, and the process is flagged as Canceled. If the worker ends faulted or
                // cancelled, the following Wait throws an AggregateException, which faults the
                // returned task.
                item.Item1.Cancel();
                item.Item2.Canceled = true;

                //Wait for Task to be Finished. There is a situation where the user commissions a device. Cancels that Operation and instantly 
                //commissions the device again. In this case it is necessairy to guarantee that the canceling is already done.
                item.Item2.Worker.Wait();
            });
        }

        /// <summary>
        /// Task.IsCompleted is already true for cancelled and faulted tasks. A process therefore
        /// counts as running when its worker has not finished and it has no Error.
        /// </summary>
        public bool AreProcessesRunning()
        {
            lock (processMapMutex)
            {
                return processMap.Any(me => me.Value.Error == null && !me.Value.Worker.IsCanceled && !me.Value.Worker.IsCompleted && !me.Value.Worker.IsFaulted);
            }
        }

        /// <summary>
        /// Matches by Id, so a different model instance for the same device still finds the
        /// process. Returns null when there is no entry.
        /// </summary>
        public ICommissioningProcess GetProcess(IPhysicalDeviceModel model)
        {
            ICommissioningProcess ret = null;
            lock (processMapMutex)
            {

                if (processMap.Any(kvp => kvp.Key.Id.Equals(model.Id)))
                    ret = processMap.Single(kvp => kvp.Key.Id.Equals(model.Id)).Value;
            }
            return ret;
        }

        /// <summary>
        /// The key is replaced, not just the value, so the newest model instance becomes the stored
        /// one. Example: the map holds model A with Id 7 and the new item is B with Id 7; A is
        /// removed and B is added, leaving one entry for Id 7.
        /// </summary>
        private void UpdateProcessMap(IEnumerable<KeyValuePair<IPhysicalDeviceModel, ICommissioningProcess>> newItems)
        {
            lock (processMapMutex)
            {
                foreach (var item in newItems)
                {
                    var known = GetEquivalentModelFromProcessMap(item.Key);
                    if (known != null)
                    {
                        processMap.Remove(known);
                        processMap.Add(item.Key, item.Value);
                    }
                    else {
                        processMap.Add(item.Key, item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Must be called with processMapMutex held. Returns the stored key with the same Id, or
        /// null if there is none.
        /// </summary>
        private IPhysicalDeviceModel GetEquivalentModelFromProcessMap(IPhysicalDeviceModel searchfor)
        {
            IPhysicalDeviceModel ret = null;
            if (processMap.Any(kvp => kvp.Key.Id.Equals(searchfor.Id)))
                ret = processMap.Single(kvp => kvp.Key.Id.Equals(searchfor.Id)).Key;
            return ret;
        }

        /// <summary>
        /// Every task is created up front, but each one awaits the previous task, so the steps run
        /// in sequence. The merge task is created cold and started inside StartPlugInProcessing.
        /// That method runs synchronously up to its first await, so the merge begins while this
        /// method is still running.
        /// </summary>
        private ICommissioningProcess CreateCommissioningProcess(IPhysicalDeviceModel physicalDeviceModel)
        {
            IDownloadExportContainer downloadExportContainer = null;
            IDownloadOperation downloadOperation = null;
            List<Tuple<ProgressStep, Task>> itemSteps = new List<Tuple<ProgressStep, Task>>();
            // Created before the try, so any earlier map entry for this model is removed even if
            // building the process fails.
            CancellationTokenSource cancellationTokenSource = CreateCancellationTokenSource(physicalDeviceModel);

            try
            {
                downloadExportContainer = containerCreator.Invoke();
                downloadOperation = createDownloadOperation.Invoke();

                Task startUserDataMergeTask = CreateUserDataMerge(physicalDeviceModel, itemSteps);
                Task<GenerationResult> generationTask = CreatePlugInProcessingTask(physicalDeviceModel, startUserDataMergeTask, itemSteps);

                Task downloadExportTask = StartDownloadExportAsync(downloadExportContainer.Open(), physicalDeviceModel, generationTask, itemSteps, 
                                                                    cancellationTokenSource.Token);

                Task<HttpClientResult> downloadTask = CreateCommissioningTask(physicalDeviceModel, downloadOperation, 
                                                                    downloadExportContainer, downloadExportTask, 
                                                                    cancellationTokenSource, itemSteps);

                // The worker is the last task of the chain: the copy-project task when
                // CopyProjectToDevice is set, otherwise the download task. Step weights are merge
                // 15, plug-ins 15, download 40 and, when present, copy 10.
                CommissioningProcess process = new CommissioningProcess(CreateCopyProjectTask(physicalDeviceModel,
                    downloadTask, cancellationTokenSource, itemSteps),
                    progressFactory.Aggregate(itemSteps.Select(o => o.Item1)), null);

                // Add throws on an existing key; CreateCancellationTokenSource has already removed
                // any such entry.
                cancellationTokenMap.Add(physicalDeviceModel, new Tuple<CancellationTokenSource, ICommissioningProcess>(cancellationTokenSource, process));

                return process;
            }
            catch (Exception ex)
            {
                // Disposes whatever was created so far, then rethrows, which also ends
                // DownloadAsync.
                Log.Error(ex);
                downloadExportContainer?.Dispose();
                downloadOperation?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The task is returned unstarted so the merge begins only when StartPlugInProcessing
        /// starts it. The controller itself serves as the progress source for this step.
        /// </summary>
        private Task CreateUserDataMerge(IPhysicalDeviceModel physicalDeviceModel, List<Tuple<ProgressStep, Task>> itemSteps)
        {
            Task<bool> startUserDataMergeTask = new Task<bool>(() => projectUserDataMergeController.CheckAndExecuteMerge(physicalDeviceModel));
            itemSteps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(15, projectUserDataMergeController), startUserDataMergeTask));

            return startUserDataMergeTask;
        }

        /// <summary>
        /// The composite wraps all plug-ins and is also the progress source for the generation
        /// step.
        /// </summary>
        private Task<GenerationResult> CreatePlugInProcessingTask(IPhysicalDeviceModel device, Task startUserDataMergeTask, List<Tuple<ProgressStep, Task>> itemSteps)
        {
            var plugInCompositeProgress = new CommissioningPlugInComposite(plugIns);
            Task<GenerationResult> generationTask = StartPlugInProcessing(device, plugInCompositeProgress, startUserDataMergeTask);

            itemSteps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(15, plugInCompositeProgress), generationTask));
            return generationTask;
        }

        /// <summary>
        /// The merge's bool result is ignored. An exception from the merge faults this task before
        /// synchronization or generation runs.
        /// </summary>
        private async Task<GenerationResult> StartPlugInProcessing(IPhysicalDeviceModel device, ICommissioningPlugInComposite commissioningPlugInComposite,
            Task startUserDataMergeTask)
        {
            startUserDataMergeTask.Start();
            await startUserDataMergeTask.ConfigureAwait(false);

            subDeviceSynchronizationOperation.Value.Execute(device);
            return commissioningPlugInComposite.GenerateData(device);
        }

        private Task<HttpClientResult> CreateCommissioningTask(IPhysicalDeviceModel commissioningItemModel, IDownloadOperation downloadOperation, IDownloadExportContainer container, 
            Task downloadExportTask, CancellationTokenSource cancellationTokenSource, List<Tuple<ProgressStep, Task>> itemSteps)
        {
            // The download operation reports its own progress as the step weighted 40.
            Task<HttpClientResult> downloadTask = StartDownloadAsync(commissioningItemModel, downloadOperation, container,
                downloadExportTask, cancellationTokenSource.Token);

            itemSteps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(40, downloadOperation), downloadTask));
            return downloadTask;
        }

        private Task<HttpClientResult> CreateCopyProjectTask(IPhysicalDeviceModel commissioningItemModel, Task<HttpClientResult> downloadTask, CancellationTokenSource cancellationTokenSource,
            IList<Tuple<ProgressStep, Task>> itemSteps)
        {
            // When the project is not to be copied, the download task is returned as is, and no
            // copy operation or step is created.
            if (!commissioningItemModel.CopyProjectToDevice)
            {
                return downloadTask;
            }

            IExportProjectToDeviceOperation exportProjectToDeviceOperation = createExportProjectToDeviceOperation.Invoke();
            Task<HttpClientResult> exportProjectToDeviceTask = StartExportProjectToDeviceAsync(commissioningItemModel, exportProjectToDeviceOperation, downloadTask, cancellationTokenSource.Token);

            itemSteps.Add(
                new Tuple<ProgressStep, Task>(new ProgressStep(10, exportProjectToDeviceOperation),
                    exportProjectToDeviceTask));

            return exportProjectToDeviceTask;
        }

        /// <summary>
        /// The export operation is created before the generation result is checked. A failed
        /// generation reports the device operation as unsuccessful and rethrows the stored
        /// exception. That faults this task, and with it the download and copy tasks awaiting it.
        /// Cancellation is checked once, between generation and export. The export step, weighted
        /// 20, is registered only when the export begins.
        /// </summary>
        private async Task StartDownloadExportAsync(Stream outputStream, IPhysicalDeviceModel device, Task<GenerationResult> resultTask, IList<Tuple<ProgressStep, Task>> steps, CancellationToken token)
        {
            GenerationResult result = await resultTask.ConfigureAwait(false);
            var exportOperation = exportOperationCreator.Invoke();

            if (result.HasException)
            {
                statefulConnectionPool.GetConnection(device.DeviceId).OperationCompleted(false);
                throw result.Exception;
            }

            token.ThrowIfCancellationRequested();

            Task exportTask = exportOperation.ExecuteAsync(outputStream, device, result.Urls);
            steps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(20, exportOperation), exportTask));

            await exportTask;
            // The write stream is disposed after the export finishes, before this task completes
            // and StartDownloadAsync opens the container for reading.
            outputStream?.Dispose();
        }

        /// <summary>
        /// Awaiting the export first means the container holds the complete data before it is read.
        /// Once the read begins, the container is disposed whether the download succeeds or throws.
        /// </summary>
        private async Task<HttpClientResult> StartDownloadAsync(IPhysicalDeviceModel item, IDownloadOperation downloadOperation, IDownloadExportContainer container, Task downloadExportTask, CancellationToken cancellationToken)
        {
            await downloadExportTask;
            try
            {
                using (Stream stream = container.OpenRead())
                {
                    var result = await downloadOperation.DownloadAsync(item, stream, cancellationToken).ConfigureAwait(false);
                    return result;
                }
            }
            finally
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// The copy runs only if CommissioningExecuted is true for the download result. Only
        /// Information is taken from the copy result; the download result is what the worker
        /// returns.
        /// </summary>
        private async Task<HttpClientResult> StartExportProjectToDeviceAsync(IPhysicalDeviceModel commissioningItemModel, IExportProjectToDeviceOperation exportProjectToDeviceOperation, Task<HttpClientResult> waitFor, CancellationToken cancellationToken)
        {
            HttpClientResult previousResult = await waitFor;

            if (previousResult.CommissioningExecuted())
            {
                HttpClientResult exportResult  = await exportProjectToDeviceOperation.DownloadAsync(commissioningItemModel, cancellationToken);
                previousResult.Information = exportResult.Information;
            }

            return previousResult;
        }

        /// <summary>
        /// Removes any entry under the same model key so that CreateCommissioningProcess can add a
        /// new one. Key equality here is the dictionary's, not the Id match used for processMap.
        /// </summary>
        private CancellationTokenSource CreateCancellationTokenSource(IPhysicalDeviceModel item)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            if (cancellationTokenMap.ContainsKey(item))
            {
                cancellationTokenMap.Remove(item);
            }
            return cancellationTokenSource;
        }
    }
}
