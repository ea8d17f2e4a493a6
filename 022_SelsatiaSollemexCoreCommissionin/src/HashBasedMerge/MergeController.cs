/*
 * Runs a hash-based merge for one physical device, combining the project read from the device, the
 * service project and the last commissioning. ExecuteMerge initializes the decision controller and
 * hands off to InternalExecuteMerge. That method collects the project zips and hash tables, and
 * returns early when there is no project, the SkipMerge toggle is set, the running project is
 * newer, or the hash result is missing or marks a first-time commissioning. Otherwise it registers
 * retrievers, snapshots and comparison results in one shared execution scope. It then runs a
 * sequence of stage-logged steps ending in the user conflict prompt, and finally the data merger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionScenes;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionTimer;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ConflictHandling;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Patching;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectVersionCheck;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Sorting;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Microsoft.Practices.ServiceLocation;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    /// <summary>
    /// Most collaborators are called through null-conditional access, so a null one just skips its
    /// step. projectZipCollector, projectVersionCheck, hashTableCollector and repositoryFactory are
    /// called directly and must be set.
    /// </summary>
    internal class MergeController : IMergeController
    {
        /// <summary>
        /// Static so that the nested StageLogger can write to it as well.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MergeController));

        private readonly IHashTableCollector                    hashTableCollector;
        private readonly IContentComparer                       contentComparer;
        private readonly IConflictHandler                       conflictHandler;
        private readonly IDataMerger                            dataMerger;
        private readonly IProjectZipCollector                   projectZipCollector;
        private readonly IDecisionController                    decisionController;
        private readonly IProjectVersionCheck                   projectVersionCheck;
        private readonly IProjectPatchingStep                   patchingStep;
        /// <summary>
        /// This field and the other three Lazy fields defer creating their service until its stage
        /// reads Value inside the merge scope. A merge that returns early never creates them.
        /// </summary>
        private readonly Lazy<IChannelMergeActionRefereeService> channelMergeActionRefereeService;
        /// <summary>
        /// Receives every per-merge object through chained Register calls. This same field is used
        /// on every call of ExecuteMerge on this controller.
        /// </summary>
        private readonly IExecutionScope                        dataMergeScope;
        /// <summary>
        /// These delegates are invoked anew on each merge with that merge's entries, action list,
        /// retriever or hash table.
        /// </summary>
        private readonly Func<IEnumerable<IEntry>, IDeviceRepository>                                deviceRepositoryCreator;
        private readonly IImportContext                                                              context;
        private readonly Func<IEntries, IMergeActionList, IEntityRetrieverService>                   createEntiyRetrieverService;
        private readonly Func<IEntityRetrieverService, IList<IEntry>>                                createMajorChangeHandlerAdapter;
        private readonly Func<IEntries, IEntityRetriever>                                            createEntityRetriever;
        private readonly Func<IEntityRetriever, IHashTable, IMergeEntityRetriever>                   createMergeEntityRetriever;
        private readonly IEntryComparer                                                              entryComparer;
        private readonly IAssociationConflictService                                                 associationConflictService;
        private readonly Func<IHashTable, IEntityLifetimeService>                                    createLifetimeService;
        private readonly ISnapshotServiceFactory                                                     snapshotServiceFactory;
        private readonly ISortingSnapshotServiceFactory                                              sortingSnapshotServiceFactory;
        private readonly IAssociationFilterService                                                   associationFilterService;
        private readonly Lazy<IChannelSceneCleanupService>                                           channelSceneCleanupService;
        private readonly IEntriesServiceFactory                                                      entriesServiceFactory;
        private readonly IDualTecArtifactsMergeService                                               dualTecArtifactsMergeService;
        private readonly Lazy<IPriorityBasedEntityMergeRefereeService>                               prioritizedEntityMergeRefereeService;
        private readonly IChannelMappingCompleterService                                             channelMappingCompleterService;
        private readonly ICommissioningSnapshotGuid                                                  commissioningSnapshotGuid;
        private readonly IRepositoryFactory                                                          repositoryFactory;
        private readonly Lazy<IFunctionTimerCleanupService>                                          functionTimerCleanupService;

        /// <summary>
        /// Only stores the dependencies; nothing is called or checked here. Null arguments
        /// therefore show up later, either as skipped steps or as exceptions at the directly called
        /// collaborators.
        /// </summary>
        public MergeController(
            IHashTableCollector                         hashTableCollector,
            IContentComparer                            contentComparer,
            IConflictHandler                            conflictHandler,
            IDataMerger                                 dataMerger,
            IProjectZipCollector                        projectZipCollector,
            IProjectVersionCheck                        projectVersionCheck,
            IProjectPatchingStep                        patchingStep,
            IDecisionController                         decisionController,
            Lazy<IChannelMergeActionRefereeService>     channelMergeActionRefereeService,
            IExecutionScope                             dataMergeScope,
            Func<IEnumerable<IEntry>, IDeviceRepository>                                       deviceRepositoryCreator,
            IImportContext                                                                     context,
            Func<IEntries, IMergeActionList, IEntityRetrieverService>                          createEntiyRetrieverService,
            Func<IEntityRetrieverService, IList<IEntry>>                                       createMajorChangeHandlerAdapter,
            Func<IEntries, IEntityRetriever>                                                   createEntityRetriever,
            Func<IEntityRetriever, IHashTable, IMergeEntityRetriever>                          createMergeEntityRetriever,
            IEntryComparer                                                                     entryComparer,
            IAssociationConflictService                                                        associationConflictService,
            Func<IHashTable, IEntityLifetimeService>                                           createLifetimeService,
            ISnapshotServiceFactory                                                            snapshotServiceFactory,
            ISortingSnapshotServiceFactory                                                     sortingSnapshotServiceFactory,
            IAssociationFilterService                                                          associationFilterService,
            Lazy<IChannelSceneCleanupService>                                                  channelSceneCleanupService,
            Lazy<IPriorityBasedEntityMergeRefereeService>                                      prioritizedEntityMergeRefereeService,
            IEntriesServiceFactory                                                             entriesServiceFactory,
            IDualTecArtifactsMergeService                                                      dualTecArtifactsMergeService,
            IChannelMappingCompleterService                                                    channelMappingCompleterService,
            ICommissioningSnapshotGuid                                                         commissioningSnapshotGuid,
            IRepositoryFactory                                                                 repositoryFactory,
            Lazy<IFunctionTimerCleanupService>                                                 functionTimerCleanupService)
        {
            this.hashTableCollector                         = hashTableCollector;
            this.contentComparer                            = contentComparer;
            this.conflictHandler                            = conflictHandler;
            this.dataMerger                                 = dataMerger;
            this.projectZipCollector                        = projectZipCollector;
            this.projectVersionCheck                        = projectVersionCheck;
            this.patchingStep                               = patchingStep;
            this.decisionController                         = decisionController;
            this.channelMergeActionRefereeService           = channelMergeActionRefereeService;
            this.dataMergeScope                             = dataMergeScope;
            this.deviceRepositoryCreator                    = deviceRepositoryCreator;
            this.context                                    = context;
            this.createEntiyRetrieverService                = createEntiyRetrieverService;
            this.createMajorChangeHandlerAdapter            = createMajorChangeHandlerAdapter;
            this.createEntityRetriever                      = createEntityRetriever;
            this.createMergeEntityRetriever                 = createMergeEntityRetriever;
            this.entryComparer                              = entryComparer;
            this.associationConflictService                 = associationConflictService;
            this.createLifetimeService                      = createLifetimeService;
            this.snapshotServiceFactory                     = snapshotServiceFactory;
            this.sortingSnapshotServiceFactory              = sortingSnapshotServiceFactory;
            this.associationFilterService                   = associationFilterService;
            this.channelSceneCleanupService                 = channelSceneCleanupService;
            this.prioritizedEntityMergeRefereeService       = prioritizedEntityMergeRefereeService;
            this.entriesServiceFactory                      = entriesServiceFactory;
            this.dualTecArtifactsMergeService               = dualTecArtifactsMergeService;
            this.channelMappingCompleterService             = channelMappingCompleterService;
            this.commissioningSnapshotGuid                  = commissioningSnapshotGuid;
            this.repositoryFactory                          = repositoryFactory;
            this.functionTimerCleanupService                = functionTimerCleanupService;
        }

        /// <summary>
        /// Writes a banner per stage, then the Noop and Patch merge actions that can currently be
        /// resolved, so the debug log shows the action list between stages.
        /// </summary>
        private static class StageLogger
        {
            public static void LogStage(int stage)
            {
                Log.Debug($"------------------------------------------------------ COMPLETED STAGE {stage} ------------------------------------------------------------");
                // Resolved on every call rather than cached, so each stage logs the list as it
                // stands at that moment. A null result is absorbed by the null-conditional
                // ForEach.
                var mergeActionList = TryResolveMergeActionList();
                mergeActionList?.ForEach(mergeAction => LogMergeInstructions($"{stage}", mergeAction));
            }

            private static System.Collections.Generic.IEnumerable<IMergeAction> TryResolveMergeActionList()
            {
                // Resolution is tried only when a locator provider is configured. Any exception is
                // swallowed so logging cannot break the merge, and both cases fall through to an
                // empty sequence. A null from Resolve is returned as is.
                if (ServiceLocator.IsLocationProviderSet)
                {
                    try
                    {
                        return ServiceLocator.Current.GetInstance<IRuntimeScope>()?.Resolve<IMergeActionReadonlyList>();
                    }
                    catch { }
                }

                return Array.Empty<IMergeAction>();
            }

            private static void LogMergeInstructions(string stage, IMergeAction instruction)
            {
                // Only Noop and Patch actions are written; every other action type falls through
                // the switch without output.
                switch (instruction.ActionType)
                {
                    case ActionType.Noop:
                    case ActionType.Patch:
                        Log.Debug($@"Hashing: Stage {stage}: {instruction}");
                        break;
                }
            }
        }

        /// <summary>
        /// Not async itself. Because InternalExecuteMerge is async, its exceptions travel in the
        /// returned task and never reach this catch. The catch therefore logs and rethrows only
        /// synchronous failures, such as one from Initialize.
        /// </summary>
        public Task<HashBasedDataMergeResultType> ExecuteMerge(IPhysicalDeviceModel device, IRepository repository, Stream deviceProject)
        {
            try
            {
                // A null device passes a null entity name to Initialize.
                decisionController?.Initialize(device?.EntityName);
                return InternalExecuteMerge(device, repository, deviceProject);
            }
            catch (Exception ex)
            {
                Log.Error("HASHING: Hash based merging failed. Throwing ex:", ex);
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        private async Task<HashBasedDataMergeResultType> InternalExecuteMerge(IPhysicalDeviceModel device, IRepository repository, Stream deviceProject)
        {
            // The import context is created for this device and disposed on every exit path,
            // including the early returns. The using statement also accepts a null context or a
            // null Create result.
            using (context?.Create(device))
            {
                var projectZipCollectionResult = await projectZipCollector.Get(device, repository, deviceProject).ConfigureAwait(false);
                // A null collector result does not skip here, because null == false is false. Only
                // an explicit HasProject of false, or the SkipMerge toggle, ends the merge with
                // the skip result.
                if (projectZipCollectionResult?.HasProject == false || FeatureToggle.Instance["SkipMerge"])
                {
                    return HashBasedDataMergeResultType.FeatureToggleRuntimeViewSkipMerge;
                }
                // A null version check result counts as not newer, and the merge continues.
                if (projectVersionCheck.Execute(projectZipCollectionResult)?.RunningProjectIsNewer ?? false)
                {
                    return HashBasedDataMergeResultType.RunningProjectIsNewer;
                }

                // Hash tables are collected only after both early exits, and from the already
                // collected project zips.
                var hashTableCollectorResult = await hashTableCollector.Get(device, repository, projectZipCollectionResult).ConfigureAwait(false);
                // A null hash result or a first-time commissioning skips this whole block and
                // falls through to the debug log at the end.
                if (hashTableCollectorResult != null && !hashTableCollectorResult.FirstTimeCommissioning)
                {
                    commissioningSnapshotGuid?.Register(projectZipCollectionResult?.FromDevice);
                    var entityRetriever               = createEntityRetriever?.Invoke(projectZipCollectionResult?.FromDevice);
                    // The merge retriever and the lifetime service receive the same
                    // last-commissioning hash table. For the lifetime service, that table decides
                    // which keys count as new.
                    var mergeEntityRetriever          = createMergeEntityRetriever?.Invoke(entityRetriever, hashTableCollectorResult.GetLastCommissioningHash);
                    var entityLifetimeService         = createLifetimeService?.Invoke(hashTableCollectorResult.GetLastCommissioningHash);
                    // Each project's import entries are filtered to association entries. By
                    // position, the device, service and last commissioning sequences fill the Gds,
                    // Obvobex and last commissioning snapshots. A missing project yields a null
                    // sequence for its slot.
                    var snapshotService               = snapshotServiceFactory?.Create(projectZipCollectionResult?.FromDevice?.ImportEntries?.OfType<IAssocEntry>(),
                                                                                       projectZipCollectionResult?.FromService?.ImportEntries?.OfType<IAssocEntry>(),
                                                                                       projectZipCollectionResult?.LastCommissioning?.ImportEntries?.OfType<IAssocEntry>());
                    var sortingSnapshotService        = sortingSnapshotServiceFactory?.Create(hashTableCollectorResult.GetLastCommissioningSortingSnapshot,
                                                                                              hashTableCollectorResult.GetRunningDeviceSortingSnapshot);
                    // The argument order here is service, device, last commissioning, unlike the
                    // snapshot factory call above.
                    var entriesService                = entriesServiceFactory?.Create(projectZipCollectionResult?.FromService, projectZipCollectionResult?.FromDevice, projectZipCollectionResult?.LastCommissioning);
                    // This result supplies AssociationModifications for the scope and the
                    // NothingToCompare flag that patching and the data merger read later. The flag
                    // defaults to false when the result is null.
                    var firstComparisonStageResult    = entryComparer?.Create(projectZipCollectionResult, hashTableCollectorResult, snapshotService);
                    // MergeActions goes as a writable IMergeActionList to the dual-tec service and
                    // the retriever service, but as the read-only list to the scope. The as cast
                    // yields null when the object is not an IMergeActionList, and those two
                    // consumers then receive null.
                    var contentComparisonResult       = contentComparer?.CompareHashMismatches(projectZipCollectionResult, hashTableCollectorResult, firstComparisonStageResult, device);
                    // Runs before the merge scope is built, so any change it makes to the action
                    // list is already in place when the scope registers that list.
                    dualTecArtifactsMergeService?.Execute(projectZipCollectionResult?.FromDevice, contentComparisonResult?.MergeActions as IMergeActionList);
                    var entityRetrieverService        = createEntiyRetrieverService?.Invoke(projectZipCollectionResult?.FromDevice, contentComparisonResult?.MergeActions as IMergeActionList);
                    // Everything built above is registered in one scope. The using disposes it
                    // after the data merge, and also when the user cancels.
                    using (var mergeScope = CreateDisposableScopeForMergeInstances(repository, device, projectZipCollectionResult?.FromDevice, contentComparisonResult?.MergeActions,
                                                                                   entityRetriever, mergeEntityRetriever,
                                                                                   entityRetrieverService, entityLifetimeService, snapshotService,
                                                                                   firstComparisonStageResult?.AssociationModifications, sortingSnapshotService, entriesService))
                    {
                        // Each banner reports the stage just completed and is written before the
                        // next step. Stage 1 marks the end of setup and comparison, and each later
                        // number marks the end of the step just above it.
                        StageLogger.LogStage(1);
                        associationConflictService?.Check();
                        associationFilterService?.RemoveDeletedAssocs();

                        StageLogger.LogStage(2);
                        var projectPatchingStepResult = patchingStep?.Execute(contentComparisonResult, device, firstComparisonStageResult?.NothingToCompare ?? false);
                        // The patched project is turned into a device repository and added to the
                        // scope only here, so the scope holds it only from stage 3 onward.
                        mergeScope?.Register(deviceRepositoryCreator?.Invoke(projectPatchingStepResult?.PatchedProject));

                        StageLogger.LogStage(3);
                        // Each Lazy value is created here, at its first access; a null Lazy field
                        // skips its step.
                        channelMergeActionRefereeService?.Value.Execute();

                        StageLogger.LogStage(4);
                        prioritizedEntityMergeRefereeService?.Value.Execute();

                        StageLogger.LogStage(5);
                        functionTimerCleanupService?.Value.Execute();

                        StageLogger.LogStage(6);
                        channelSceneCleanupService?.Value.Execute();
                            
                        StageLogger.LogStage(7);
                        // The user is asked about conflicts based on the patching result. The
                        // answer carries both the cancel flag and the input for the data merger.
                        var conflictHandlerResult = conflictHandler?.AskUser(projectPatchingStepResult);

                        StageLogger.LogStage(8);
                        // Cancelling returns before the data merger runs, and the merge scope and
                        // import context are still disposed by their using blocks.
                        if (conflictHandlerResult?.CancelCommissioning == true)
                        {
                            return HashBasedDataMergeResultType.UserCanceledMerge;
                        }

                        // The new-items repository is handed to the scope before the data merger
                        // runs. It is disposed once channel mappings are completed, while the
                        // merge scope is still open.
                        using (var repositoryWithNewItems = repositoryFactory.CreateRepositoryWithNewItems(repository, false))
                        {
                            mergeScope?.Replace(repositoryWithNewItems);
                            // A null data merger yields a completed task, so the await never
                            // receives null.
                            await (dataMerger?.Execute(conflictHandlerResult, firstComparisonStageResult?.NothingToCompare ?? false) ?? Task.CompletedTask).ConfigureAwait(false);
                            channelMappingCompleterService?.CompleteChannelMappings(repositoryWithNewItems);
                        }
                    }

                    // Merged is returned only after the data merge and channel mapping completion
                    // have finished.
                    return HashBasedDataMergeResultType.Merged;
                }

                // Reached when the hash result is null or marks a first-time commissioning. It
                // returns the same value used for the SkipMerge toggle.
                Log.Debug($"HASHING: Last commissioning hash not found for {device}. Merge is skipped.");
                return HashBasedDataMergeResultType.FeatureToggleRuntimeViewSkipMerge;
            }
        }

        /// <summary>
        /// Registers the objects in parameter order, inserting the major change handler adapter
        /// built from the retriever service right after that service. It returns the scope from the
        /// last Register call. When the chain yields null, the ?? falls back to dataMergeScope
        /// itself, so a null dataMergeScope gives null either way.
        /// </summary>
        private IExecutionScope CreateDisposableScopeForMergeInstances(IRepository                repo,            IPhysicalDeviceModel device,           IEntries                      deviceProject
                                                                     , IMergeActionReadonlyList   mergeActions,    IEntityRetriever     entityRetriever, IMergeEntityRetriever         mergerEntityRetriever
                                                                     , IEntityRetrieverService entityRetrieverService
                                                                     , IEntityLifetimeService     lifetimeService, IAssociationSnapshotService  snapshotService
                                                                     , IAssociationModifications  modifications,   ISortingSnapshotService      sortingSnapshotService
                                                                     , IEntriesService            entriesService)
            => dataMergeScope?.Register(repo)
                              ?.Register(device)
                              ?.Register(deviceProject)
                              ?.Register(mergeActions)
                              ?.Register(entityRetriever)
                              ?.Register(mergerEntityRetriever)
                              ?.Register(entityRetrieverService)
                              ?.Register(createMajorChangeHandlerAdapter?.Invoke(entityRetrieverService))
                              ?.Register(lifetimeService)
                              .Register(snapshotService)
                              .Register(modifications)
                              .Register(sortingSnapshotService)
                              .Register(entriesService) ?? dataMergeScope;
    }
}
