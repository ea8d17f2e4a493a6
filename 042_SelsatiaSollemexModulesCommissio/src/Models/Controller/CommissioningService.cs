/*
 * Starts commissioning, factory-reset or unpair work for a batch of items once project validation
 * passes, and keeps the resulting process objects so callers can look them up or cancel them. A
 * commission item becomes a chain of tasks, each awaiting the one before it: plug-in data
 * generation, export into a container stream, download of that container to the device, an
 * optional copy of the project to the device, then a password change. Each stage's progress source
 * is collected into one aggregate progress. processMap holds the latest process per item Id under
 * processMapMutex. cancellationTokenMap holds a token source and process for commission items
 * only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Modules.Commissioning.PlugIn;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using ErrorLevel = Selsatia.Sollemex.Universal.Http.ErrorLevel;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
	public class CommissioningService : ICommissioningService
	{
		private readonly Func<IDownloadExportOperation> exportOperationCreator;
		private readonly Func<IDownloadExportContainer> containerCreator;
		private readonly IProgressFactory progressFactory;
		private readonly Func<IDownloadOperation> createDownloadOperation;
		private readonly Func<ICommissioningItemModel, IFactoryResetOperation> createFactoryResetOperation;
		private readonly Func<ICommissioningItemModel, IDeviceUnpairOperation> createUnpairOperation;
		private readonly IEnumerable<ICommissioningPlugIn> plugIns;
		private readonly IValidationService validationService;
		/// <summary>
		/// Keyed by model instance, but every lookup and replacement matches on Id, so
		/// UpdateProcessMap keeps at most one entry per Id.
		/// </summary>
		readonly IDictionary<ICommissioningItemModel, ICommissioningProcess> processMap = new Dictionary<ICommissioningItemModel, ICommissioningProcess>();
		readonly object processMapMutex = new object();
		/// <summary>
		/// Uses the dictionary's default key comparison, not Id matching, and gets entries only
		/// from StartCommissioningProcess.
		/// </summary>
		private readonly Dictionary<ICommissioningItemModel, Tuple<CancellationTokenSource, ICommissioningProcess>> cancellationTokenMap = new Dictionary<ICommissioningItemModel, Tuple<CancellationTokenSource, ICommissioningProcess>>();
		private readonly ICommissioningItemModelProvider commissioningItemModelProvider;
		private readonly Func<IExportProjectToDeviceOperation> createExportProjectToDeviceOperation;
		private readonly Func<IChangeDevicePasswordOperation> createChangeDevicePasswordOperation;
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof (CommissioningService));

		public CommissioningService(Func<IDownloadExportOperation> exportOperationCreator, IProgressFactory progressFactory, Func<IDownloadExportContainer> containerCreator, Func<IDownloadOperation> createDownloadOperation, Func<ICommissioningItemModel, IFactoryResetOperation> createFactoryResetOperation, Func<ICommissioningItemModel, IDeviceUnpairOperation> createUnpairOperation, IEnumerable<ICommissioningPlugIn> plugIns, IValidationService validationService, ICommissioningItemModelProvider commissioningItemModelProvider,
			Func<IExportProjectToDeviceOperation> createExportProjectToDeviceOperation, Func<IChangeDevicePasswordOperation> createChangeDevicePasswordOperation)
		{
			this.exportOperationCreator = exportOperationCreator;
			this.progressFactory = progressFactory;
			this.createDownloadOperation = createDownloadOperation;
			this.createFactoryResetOperation = createFactoryResetOperation;
			this.createUnpairOperation = createUnpairOperation;
			this.plugIns = plugIns;
			this.validationService = validationService;
			this.commissioningItemModelProvider = commissioningItemModelProvider;
			this.createExportProjectToDeviceOperation = createExportProjectToDeviceOperation;
			this.createChangeDevicePasswordOperation = createChangeDevicePasswordOperation;
			this.containerCreator = containerCreator;
		}

		/// <summary>
		/// Blocks on project validation, then creates one process per item and returns once every
		/// process object exists; the device work runs in the tasks those processes hold.
		/// </summary>
		public IDictionary<ICommissioningItemModel, ICommissioningProcess> DownloadAsync(IEnumerable<ICommissioningItemModel> items)
		{
			// Any validation error aborts the whole batch before a single item is started.
			var isValid = !this.validationService.ValidateAsync().GetAwaiter().GetResult().HasErrors;
			if (!isValid)
			{
				Log.Error("Project validation failed");
				throw new ValidationFailedException("Project validation failed!");
			}

			try
			{
				// Materializes the sequence once, so a lazy source is enumerated a single time.
				var commissioningItemModels = items.ToList();

				var map = new Dictionary<ICommissioningItemModel, ICommissioningProcess>();

				foreach (var itemModel in commissioningItemModels)
				{
					ICommissioningProcess process = null;

					Log.InfoFormat("Start commissioning [{0},{1},{2},LogicalName={3}]", itemModel.CommissioningAction,
						itemModel.Device.MacAddress, itemModel.Device.DeviceId,itemModel.Device.LogicalName);

					// An action outside these three cases leaves process null, and null is stored
					// for that item.
					switch (itemModel.CommissioningAction)
					{
						case CommissioningActionType.Commission:
							process = StartCommissioningProcess(itemModel);
							break;
						case CommissioningActionType.FactoryReset:
							process = StartResetProcess(itemModel);
							break;
						case CommissioningActionType.Unpair:
							process = StartUnpairProcess(itemModel);
							break;
					}

					// Add throws on a repeated key; the catch below rethrows before
					// UpdateProcessMap runs, so nothing from this batch gets recorded.
					map.Add(itemModel, process);
				}

				// Publishes the batch to the shared map only after every item has been started.
				UpdateProcessMap(map);

				return map;
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// The returned task completes after the token is cancelled, the process is flagged and its
		/// Worker has ended; Wait throws an AggregateException if the Worker faulted or was
		/// cancelled, which faults the returned task.
		/// </summary>
		public Task CancelAsync(ICommissioningItemModel model)
		{
			return Task.Factory.StartNew(() =>
			{
				// Finds the entry of the current process for this item, matched by Id as in
				// processMap; reset or unpair items never get a token, so there is nothing to cancel.
				var process = GetProcess(model);
				// For an item that was never started, GetProcess returns null, which matches no
				// stored tuple, so the method returns without cancelling.
				var canceltokenWithItem = cancellationTokenMap.Values.FirstOrDefault(me => me.Item2 == process);
				if (canceltokenWithItem == null)
				{
					return;
				}
				canceltokenWithItem.Item1.Cancel();
				canceltokenWithItem.Item2.Canceled = true;
				canceltokenWithItem.Item2.Worker.Wait();
			});
		}

		public IDictionary<ICommissioningItemModel, ICommissioningProcess> GetProcesses()
		{
			return processMap;
		}

		/// <summary>
		/// Returns null when no entry has the model's Id; the Any and Single scans both run inside
		/// the lock so the map cannot change between them.
		/// </summary>
		public ICommissioningProcess GetProcess(ICommissioningItemModel model)
		{
			ICommissioningProcess process = null;

			lock (processMapMutex)
			{
				if (processMap.Any(kvp => kvp.Key.Id.Equals(model.Id)))
				{
					process = processMap.Single(kvp => kvp.Key.Id.Equals(model.Id)).Value;
				}
			}

			return process;
		}

		/// <summary>
		/// Replaces by Id: if the map holds item A with Id 5 and the batch brings item B with Id 5,
		/// A is removed and B is added, so later lookups see B's process.
		/// </summary>
		private void UpdateProcessMap(IEnumerable<KeyValuePair<ICommissioningItemModel, ICommissioningProcess>> newItems)
		{
			lock (processMapMutex)
			{
				foreach (var newItem in newItems)
				{
					var equivalentModel = GetEquivalentModelFromProcessMap(newItem.Key);
					if (equivalentModel != null)
					{
						processMap.Remove(equivalentModel);
						processMap.Add(newItem.Key, newItem.Value);
					}
					else
					{
						processMap.Add(newItem.Key, newItem.Value);
					}
				}
			}
		}

		/// <summary>
		/// Reads processMap without locking, so callers must already hold processMapMutex, as
		/// UpdateProcessMap does.
		/// </summary>
		private ICommissioningItemModel GetEquivalentModelFromProcessMap(ICommissioningItemModel searchfor)
		{
			ICommissioningItemModel result = null;
			if (processMap.Any(kvp => kvp.Key.Id.Equals(searchfor.Id)))
			{
				result = processMap.Single(kvp => kvp.Key.Id.Equals(searchfor.Id)).Key;
			}

			return result;
		}

		private ICommissioningProcess StartResetProcess(ICommissioningItemModel item)
		{
			// hier wird keine progress erstellt da wir derzeit nicht wissen welchen progress endwert wir nehmen können
			// da eigentlich nie eine response kommt
			IFactoryResetOperation factoryResetOperation = createFactoryResetOperation(item);
			// The process gets the operation's task and the operation itself, with no aggregate
			// progress and no cancellation token, so CancelAsync finds nothing to cancel.
			return new CommissioningProcess(factoryResetOperation.ResetAsync(), factoryResetOperation);
		}

		private ICommissioningProcess StartUnpairProcess(ICommissioningItemModel item)
		{
			// hier wird keine progress erstellt da wir derzeit nicht wissen welchen progress endwert wir nehmen können
			// da eigentlich nie eine response kommt
			IDeviceUnpairOperation deviceUnpairOperation = createUnpairOperation(item);
			return new CommissioningProcess(deviceUnpairOperation.DeviceUnpair(), deviceUnpairOperation);
		}

		/// <summary>
		/// Builds a fresh composite and decorator on each call, so each device's generation reports
		/// through its own decorator.
		/// </summary>
		private CommissioningPlugInProgressDecorator GetPlugIn()
		{
			var composite = new CommissioningPlugInComposite(plugIns);
			var decorator = new CommissioningPlugInProgressDecorator(composite);
			return decorator; //Progress kapseln
		}

		/// <summary>
		/// Builds the task chain for one item. Each stage is started with the previous stage's task
		/// and waits on it, so the order of the calls here is the order the device work runs in.
		/// </summary>
		private ICommissioningProcess StartCommissioningProcess(ICommissioningItemModel commissioningItemModel)
		{
			var steps = new List<Tuple<ProgressStep, Task>>();

			// Generation and export use the associated physical device, while the password change
			// uses commissioningItemModel.Device.
			var device = commissioningItemModelProvider.GetAssociatedPhysicalDevice(commissioningItemModel);

			var generationTask = StartPlugInProcessing(device, steps);
			// A copy, so the steps added below go only into workingSteps. The export step is
			// appended from StartDownloadExportAsync after generation finishes.
			var workingSteps = new List<Tuple<ProgressStep, Task>>(steps);

			IDownloadExportContainer container = null;
			IDownloadOperation downloadOperation = null;
			try
			{
				container = containerCreator();
				downloadOperation = createDownloadOperation();

				// Created before any stage so every stage shares one token. Any previous entry for
				// this item is dropped, so the Add below does not throw.
				var cancellationTokenSource = CreateCancellationTokenSource(commissioningItemModel);

				// The export writes into the container's write stream and disposes it when done.
				// StartDownloadAsync then opens the container for reading.
				var downloadExportTask = StartDownloadExportAsync(container.Open(), device, generationTask, workingSteps, cancellationTokenSource.Token);

				Task<HttpClientResult> commissioningTask = CreateCommissioningTask(commissioningItemModel, downloadOperation, container, downloadExportTask, cancellationTokenSource, workingSteps);
				var previousStep = commissioningTask;

				// When set, the project copy runs between the download and the password change.
				// Otherwise the password change waits directly on the download.
				if (commissioningItemModel.CopyProjectToDevice)
				{
					var exportProjectToDeviceOperation = createExportProjectToDeviceOperation();

					var exportProjectToDeviceTask = StartExportProjectToDeviceAsync(commissioningItemModel, exportProjectToDeviceOperation,
						commissioningTask, cancellationTokenSource.Token);
					workingSteps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(66, exportProjectToDeviceOperation),
						exportProjectToDeviceTask));
					previousStep = exportProjectToDeviceTask;
				}

				IChangeDevicePasswordOperation changeDevicePasswordOperation = createChangeDevicePasswordOperation();
				var task = CreateChangePasswordTask(changeDevicePasswordOperation, previousStep, commissioningItemModel.Device, cancellationTokenSource.Token);
				workingSteps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(95, changeDevicePasswordOperation), task));

				// Combines the progress sources of the steps held in workingSteps, in list order.
				var progress = progressFactory.Aggregate(workingSteps.Select(o => o.Item1));

				var process = new CommissioningProcess(task, progress);
				cancellationTokenMap.Add(commissioningItemModel, new Tuple<CancellationTokenSource, ICommissioningProcess>(cancellationTokenSource, process));
				return process;
			}
			catch (Exception ex)
			{
				// Runs only when setup throws before the process is returned. On success the
				// container is disposed by StartDownloadAsync instead.
				Log.Error(ex);
				if (container != null)
				{
					container.Dispose();
				}
				if(downloadOperation != null)
				{
					downloadOperation.Dispose();
				}
				throw;
			}
		}

		/// <summary>
		/// Starts the download behind the export task and records its progress step in the caller's
		/// list.
		/// </summary>
		private Task<HttpClientResult> CreateCommissioningTask(ICommissioningItemModel commissioningItemModel, IDownloadOperation downloadOperation,
			IDownloadExportContainer container, Task downloadExportTask, CancellationTokenSource cancellationTokenSource,
			List<Tuple<ProgressStep, Task>> itemSteps)
		{
			Task<HttpClientResult> commissioningTask = StartDownloadAsync(commissioningItemModel, downloadOperation, container, downloadExportTask,
				cancellationTokenSource.Token);
			itemSteps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(34, downloadOperation), commissioningTask));
			return commissioningTask;
		}

		/// <summary>
		/// Skips the password change when the earlier result has ErrorLevel.Error. Otherwise it
		/// runs the change and still returns the earlier result unchanged. An exception from the
		/// earlier task propagates.
		/// </summary>
		private async Task<HttpClientResult> CreateChangePasswordTask(IChangeDevicePasswordOperation changeDevicePasswordOperation, Task<HttpClientResult> task, IDeviceModel deviceModel, CancellationToken cancellationToken)
		{
			var result = await task;

			if (result.Level == ErrorLevel.Error)
			{
				return result;
			}

			await changeDevicePasswordOperation.ExecuteAsync(deviceModel, cancellationToken);

			return result;
		}

		/// <summary>
		/// Generates data for a one-element device list, so the result dictionary is keyed by that
		/// same device instance.
		/// </summary>
		private Task<IDictionary<IDeviceModel, GenerationResult>> StartPlugInProcessing(IDeviceModel device,
			IList<Tuple<ProgressStep, Task>> steps)
		{
			var plugIn = GetPlugIn();
			var plugInTask = plugIn.GenerateDataAsync(new List<IDeviceModel> { device });
			steps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(33, plugIn), plugInTask));
			return plugInTask;
		}

		/// <summary>
		/// Cancellation is checked once, after generation finishes. A generation result without an
		/// entry for this device makes the indexer throw KeyNotFoundException.
		/// </summary>
		private async Task StartDownloadExportAsync(Stream outputStream, IDeviceModel device, Task<IDictionary<IDeviceModel, GenerationResult>> waitFor, IList<Tuple<ProgressStep, Task>> steps, CancellationToken token)
		{
			var op = exportOperationCreator();
			var dict = await waitFor;

			token.ThrowIfCancellationRequested();

			Task opTask = op.ExecuteAsync(outputStream, device, dict[device].Urls);
			steps.Add(new Tuple<ProgressStep, Task>(new ProgressStep(33, op), opTask));

			await opTask;

			// Closes the written stream after a successful export, before StartDownloadAsync reads
			// the container back.
			outputStream.Dispose();
		}

		private async Task<HttpClientResult> StartDownloadAsync(ICommissioningItemModel item, IDownloadOperation downloadOperation,
			IDownloadExportContainer container, Task waitFor, CancellationToken cancellationToken)
		{
			// A failed or cancelled export rethrows here, so the download never starts.
			await waitFor;

			Stream stream = null;

			try
			{
				stream = container.OpenRead();
				return await downloadOperation.DownloadAsync(item, stream, cancellationToken);
			}
			finally
			{
				if (stream != null)
				{
					stream.Dispose();
				}
				container.Dispose();
			}
		}

		/// <summary>
		/// Runs only when the download result is not an error. It keeps the download's result
		/// object and Level and replaces only its Information with the export's.
		/// </summary>
		private async Task<HttpClientResult> StartExportProjectToDeviceAsync(ICommissioningItemModel commissioningItemModel, IExportProjectToDeviceOperation exportProjectToDeviceOperation,
			Task<HttpClientResult> waitFor, CancellationToken cancellationToken)
		{
			var previousResponse = await waitFor;
			var result = previousResponse;
			if (result.Level != ErrorLevel.Error)
			{
				var res = await exportProjectToDeviceOperation.DownloadAsync(commissioningItemModel, cancellationToken);
				result.Information = res.Information;
			}

			return result;
		}

		/// <summary>
		/// Returns a new source every time and removes any stale entry for the item, so the later
		/// cancellationTokenMap.Add for a recommissioned item does not hit a duplicate key.
		/// </summary>
		private CancellationTokenSource CreateCancellationTokenSource(ICommissioningItemModel item)
		{
			var result = new CancellationTokenSource();

			if (cancellationTokenMap.ContainsKey(item))
			{
				cancellationTokenMap.Remove(item);
			}

			return result;
		}
	}
}
