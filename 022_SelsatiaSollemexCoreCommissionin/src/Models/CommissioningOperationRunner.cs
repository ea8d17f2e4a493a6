/*
 * Runs one commissioning operation for a physical device. It builds weighted steps, runs them in
 * order, folds their progress into one weighted percentage and reduces the step outcomes to one
 * overall status. Execute opens a chain of scoped helpers: the context, the undo service, the
 * critical section, the sleep and membership preventers, and the repository. All of them are
 * disposed before the result is finalised. It then updates the progress group, the device
 * connection state, the stored snapshot's inconclusive flag and usage statistics, and only after
 * that rethrows any exception it caught. The nested CommissioningResult holds the step results,
 * the overall status and the progress callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling;
using Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.UsageStatistics;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class CommissioningOperationRunner : ICommissioningOperationRunner
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningOperationRunner));
         private readonly Func<ISleepPreventer> sleepPreventerCreator;
        private readonly Func<ICleanMembershipPeventer> cleanMembershipPreventer;
        private readonly ICommissioningOperation commissioningOperation;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// The undo service factory receives the result object, so each run gets an undo service
        /// built around that run's CommissioningResult.
        /// </summary>
        private readonly Func<ICommissioningResult, ICommissioningUndoService> commissioningUndoService;
        private readonly Func<ICriticalCommissioningSectionDisposal> createCriticalCommissioningSectionDisposal;
        /// <summary>
        /// Execute wraps this injected instance in a using statement, so it is disposed when a
        /// run's outer scope ends.
        /// </summary>
        private readonly ICommissioningSnapshotGuid commissioningSnapshotGuid;
        private readonly Func<ICommissioningContext> createCommissioningContext;
        private readonly ISnapshotPersistenceService snapshotPersistenceService;
        private readonly ICommissioningProgressProviderFactory progressGroupProvider;
        private readonly IUsageStatisticsTriggerService usageStatisticsTriggerService;
   
        public CommissioningOperationRunner(
            IRepositoryFactory repositoryFactory,
            ICommissioningOperation commissioningOperation,
            Func<ISleepPreventer> sleepPreventerCreator,
            Func<ICleanMembershipPeventer> cleanMembershipPreventer,
            IStatefulConnectionPool connectionPool,
            ICurrentProjectProvider currentProjectProvider,
            Func<ICommissioningResult, ICommissioningUndoService> commissioningUndoService,
            Func<ICriticalCommissioningSectionDisposal> createCriticalCommissioningSectionDisposal,
            Func<ICommissioningContext> createCommissioningContext,
            ICommissioningSnapshotGuid commissioningSnapshotGuid,
            ISnapshotPersistenceService snapshotPersistenceService,
            ICommissioningProgressProviderFactory progressGroupProvider,
            IUsageStatisticsTriggerService usageStatisticsTriggerService)
        {
            this.repositoryFactory = repositoryFactory;
            this.commissioningOperation = commissioningOperation;
            this.sleepPreventerCreator = sleepPreventerCreator;
            this.cleanMembershipPreventer = cleanMembershipPreventer;
            this.connectionPool = connectionPool;
            this.currentProjectProvider = currentProjectProvider;
            this.commissioningUndoService = commissioningUndoService;
            this.createCriticalCommissioningSectionDisposal = createCriticalCommissioningSectionDisposal;
            this.commissioningSnapshotGuid = commissioningSnapshotGuid;
            this.snapshotPersistenceService = snapshotPersistenceService;
            this.progressGroupProvider = progressGroupProvider;
            this.usageStatisticsTriggerService = usageStatisticsTriggerService;
            this.createCommissioningContext = createCommissioningContext;
        }

        public async Task<ICommissioningResult> Execute(
             IPhysicalDeviceModel physicalDeviceModel,
             bool deleteApplicationData,
             bool uploadProjectBackup,
             Action<double> setProgress)
        {
            // The result is created outside the try block so that the post-processing below can
            // still read and report it after a caught exception.
            var commissioningResult = new CommissioningResult(setProgress);
            Exception occuredException = null;

            try
            {

                // Every factory here is invoked with ?.Invoke, so a missing factory yields null. A
                // using statement accepts null and then disposes nothing.
                using (var commissioningContext = createCommissioningContext?.Invoke())
                using (var commissioningSnapshotGuid = this.commissioningSnapshotGuid)
                {
                    // set the current device to the commissioning context first so that it is used below
                    commissioningContext?.Resolve<IDeviceStreamProvider>()?.Set(physicalDeviceModel);

                    // The undo service is created after the device has been set on the context. It
                    // is registered with the context for the duration of step creation and
                    // execution, and it is disposed before the status is finalised.
                    using (var commissioningUndoService = this.commissioningUndoService?.Invoke(commissioningResult))
                    {
                        commissioningContext?.RegisterType<ICommissioningUndoService>(commissioningUndoService);

                        // Only the lifetime of these guards matters. They stay active while steps
                        // are created and executed, and they are released even when a step throws.
                        using (createCriticalCommissioningSectionDisposal?.Invoke())
                        using (var sleepPreventer = sleepPreventerCreator?.Invoke())
                        using (var cleanMembershipPreventer = this.cleanMembershipPreventer?.Invoke())
                        {
                            // A small initial value is reported before step creation, which may
                            // itself take time.
                            commissioningResult.SetProgress(1); 

                            // If no project is current, GetCurrentProjectId() is null and a null
                            // id is passed on for patching.
                            using (var repository = repositoryFactory.CreateRepositoryWithProjectIdPatching(currentProjectProvider.GetCurrentProjectId()?.Id))
                            {
                                var steps = await commissioningOperation.CreateSteps(repository, physicalDeviceModel, deleteApplicationData, uploadProjectBackup)
                                    .ConfigureAwait(false);

                                // Progress observers must be registered before execution starts,
                                // otherwise progress changes made while steps run would not be
                                // reported.
                                InitProgressHandling(steps, commissioningResult);
                                await ExecuteSteps(steps, commissioningResult).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }
            catch (Exception e) // workaround: store all exceptions so that the undo service gets disposed properly before throwing a potential exception
            {
                // Post-processing continues after the exception is stored, so the progress phase,
                // connection state and statistics are still updated on failure.
                occuredException = e; 
            }

            // tell the provider that the pre commissioning phase finished. This will show the configuring progress bar 
            this.progressGroupProvider?.GetOrCreate(physicalDeviceModel.DeviceId)?.ActivateConfiguringPhase();
                
            Log.Info("Finished executing steps");

            // Not all errors throw exceptions, e.g. BsbApi requests
            commissioningResult.SetStatus(commissioningResult.Status ?? new CommissioningOperation.Result()
            {
                SystemMessage = "done",
                Status = ResultLevel.Success,
            });

            // Status is never null at this point, because the previous statement substitutes a
            // success result when no step set one.
            await SetDeviceConnectionState(commissioningResult.Status, physicalDeviceModel).ConfigureAwait(false);

            // The snapshot is written only when a step returned Error_NoRetry, since that case
            // alone sets CommissioningInconclusive.
            SetCommissioningInconclusive(commissioningResult, physicalDeviceModel);

            this.usageStatisticsTriggerService?.TriggerFromCommissioningFinished(commissioningResult.Status, physicalDeviceModel);
            // The bar is forced to completion regardless of how far the weighted step progress
            // reached.
            commissioningResult.SetProgress(100);

            Log.Info("Commissioning internal done");

            // ExceptionDispatchInfo rethrows with the original stack trace preserved. In that case
            // the result is not returned to the caller.
            if(occuredException != null)
            {
                // Finally rethrow the exception to inform scheduler
                ExceptionDispatchInfo.Capture(occuredException).Throw();
            }

            return commissioningResult;
        }

        private void InitProgressHandling(IEnumerable<IProgressWeightingCoefficient> steps, CommissioningResult setProgress)
        {
            // The steps are materialised once, so the coefficient sum and every later progress
            // callback work on the same fixed set of non-null steps.
            var nonEmptySteps = steps?
                .Where(entry => entry.Step != null)
                .ToArray();

            if (nonEmptySteps != null)
            {
                // For example, coefficients 1 and 3 give parts = 4, which later divides the
                // weighted total.
                var parts = nonEmptySteps.Sum(entry => entry.Coefficient);

                foreach (var weightedStep in nonEmptySteps)
                {
                    PropertyObserverFactory
                        .CreateStatic<IStep>(weightedStep.Step, () => weightedStep.Step.Progress, progress =>
                        {
                            // The reported value is ignored. Each change to any step recomputes
                            // the weighted total over all steps.
                            AccumulateProgressOverAllSteps(parts, nonEmptySteps, setProgress);
                        }, false)
                        .Register(weightedStep);
                }
            }
        }

        private void AccumulateProgressOverAllSteps(
            double sumOfCoefficients,
            IEnumerable<IProgressWeightingCoefficient> steps,
            CommissioningResult setProgressNotifier)
        {
            double total = 0;
            foreach (var current in steps)
            {
                // Each step contributes its progress scaled by its weight. For example, step A has
                // coefficient 1 at 100 and step B has coefficient 3 at 0, giving a total of 100.
                total += (current.Step.Progress * current.Coefficient);
            }

            // Continuing the example, 100 / 4 = 25, so the long step dominates. If all
            // coefficients sum to zero, this double division gives NaN or infinity instead of
            // throwing.
            setProgressNotifier.SetProgress(total / sumOfCoefficients);
        }

        private async Task SetDeviceConnectionState(IResult status, IPhysicalDeviceModel physicalDeviceModel)
        {
            var statefulDeviceConnection = this.connectionPool?.GetConnection(physicalDeviceModel?.DeviceId);
            if (statefulDeviceConnection != null)
            {
                // set the state of the device connection to commissioning done
                // at this point we need to check if the device connection is in pre commissioning or commissioning

                // pre commissioning happens when we connect to a new device

                // commissioning happens when we change the settings on an existing device
                if (statefulDeviceConnection.IsPreCommissioning ||
                    statefulDeviceConnection.IsCommissioning)
                {
                    // Only Error and Canceled count as failure, so Warning and Success both report
                    // success. Error_NoRetry has already been turned into an Error status by
                    // ExecuteSteps.
                    var success = !ResultLevel.Error.Equals(status.Status) && !ResultLevel.Canceled.Equals(status.Status);
                    await statefulDeviceConnection.OperationCompletedAsync(success).ConfigureAwait(false);
                }
            }
        }

        private async Task ExecuteSteps(IEnumerable<IProgressWeightingCoefficient> steps, CommissioningResult commissioningResult)
        {
            // Steps run strictly one after another. A null steps collection is treated as empty,
            // and entries without a Step are skipped.
            foreach (var weightedStep in steps?.Where(ws => ws.Step != null) ?? Array.Empty<IProgressWeightingCoefficient>())
            {
                Log.Debug($"Executing weighted step {weightedStep}");
                weightedStep.UpdateProgressGroup();

                // execute step, add to result set                
                var result = await weightedStep.Step.Execute().ConfigureAwait(false);
                Log.Debug($"Executed weighted step {weightedStep}");

                // Every result is recorded, including null and failing ones, before the status is
                // evaluated.
                commissioningResult.AddResult(result);

                // save result
                switch (result?.Status)
                {
                    // Returning here skips all remaining steps.
                    case ResultLevel.Error:
                        Log.Error($"quitting commissioning because of error: {result}");
                        commissioningResult.SetStatus(new CommissioningOperation.Result()
                        {
                            SystemMessage = "a step finished with an error",
                            Status = ResultLevel.Error,
                        });
                        return;

                    // This case is handled like Error, but it also marks the run inconclusive so
                    // that Execute later flags the stored snapshot.
                    case ResultLevel.Error_NoRetry:
                        Log.Error($"quitting commissioning because of error: {result}");
                        commissioningResult.SetStatus(new CommissioningOperation.Result()
                        {
                            SystemMessage = "a step finished with an error",
                            Status = ResultLevel.Error,
                        });
                        commissioningResult.CommissioningInconclusive = true;
                        return;

                    // The loop continues. A later success does not clear the warning, but a later
                    // error or cancel replaces it.
                    case ResultLevel.Warning:
                        Log.Warn($"continuing commissioning but a step finished with warning: {result}");
                        commissioningResult.SetStatus(new CommissioningOperation.Result()
                        {
                            SystemMessage = "a step finished with a warning",
                            Status = ResultLevel.Warning,
                        });
                        break;

                    case ResultLevel.Canceled:
                        Log.Error($"quitting commissioning because of user cancel: {result}");
                        commissioningResult.SetStatus(new CommissioningOperation.Result()
                        {
                            SystemMessage = "a step finished with a cancel request",
                            Status = ResultLevel.Canceled,
                        });
                        return;
                }                
            }
        }

        private void SetCommissioningInconclusive(CommissioningResult result, IPhysicalDeviceModel physicalDeviceModel)
        {
            if (result.CommissioningInconclusive)
            {
                // A fresh repository is used because the project-patched one from Execute has
                // already been disposed.
                using (var repo = repositoryFactory.CreateRepository())
                {
                    var commissioningSnapshot = snapshotPersistenceService.GetSnapshot(physicalDeviceModel.DeviceId, repo);

                    if (commissioningSnapshot != null)
                    {
                        commissioningSnapshot.LastCommissioningInconclusive = true;
                        repo.Update(commissioningSnapshot);
                        repo.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Collects the outcome of a single run. Status stays null until ExecuteSteps sets it or
        /// Execute falls back to success.
        /// </summary>
        internal class CommissioningResult : ICommissioningResult
        {
            private readonly Action<double> setProgress;
            private readonly IList<Contracts.Commissioning.IResult> results = new List<Contracts.Commissioning.IResult>();

            public CommissioningResult(Action<double> setProgress)
            {
                this.setProgress = setProgress;
            }

            public Contracts.Commissioning.IResult Status { get; protected set; }
            public bool IsRunning { get; set; }



            public bool CommissioningInconclusive { get; set; }



            public IEnumerable<Contracts.Commissioning.IResult> Results { get { return results; } }

            public bool HasError
            {
                get
                {
                    // Only the Error level counts, so Canceled and Warning report false.
                    return ResultLevel.Error.Equals(Status?.Status);
                }
            }

            protected ICollection<Contracts.Commissioning.IResult> ResultItems => results;

            public void SetProgress(double value)
            {
                // Only the upper bound is clamped, so values below zero pass through unchanged.
                setProgress?.Invoke(Math.Min(value, 100));
            }

            public void AddResult(Contracts.Commissioning.IResult result)
            {
                ResultItems.Add(result);
            }

            public void SetStatus(Contracts.Commissioning.IResult result)
            {
                Status = result;
            }
        }
    }
}
