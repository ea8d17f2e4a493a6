/*
 * Builds the individual commissioning steps for one physical device. Each nested factory wraps one
 * piece of work in a step: validation, encryption, device configuration, upload, firmware update,
 * snapshot bookkeeping or a repository save. It does this through the three Create and CreateAsync
 * builders at the end of StepFactory, which pair a task delegate with a delegate that turns the
 * task's outcome into a Result carrying a ResultLevel. Apart from argument checks and progress
 * objects, building a step does no work; the delegates run only when the step is executed. Steps
 * that consume earlier output receive the producing step as IStep<T> and read its Result inside
 * their delegates, so the producing step has to be executed first in the sequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Xml;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Core.Commissioning.Models.Backup;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation;
using Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Collections;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;
using ErrorLevel = Selsatia.Sollemex.Universal.Http.ErrorLevel;
using IProgress = Selsatia.Sollemex.Universal.Interfaces.Progress.IProgress;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    using IExportProjectToDeviceOperation = Selsatia.Sollemex.Core.Contracts.Commissioning.IExportProjectToDeviceOperation;

    /// <summary>
    /// Implements the three generic step builders itself. The nested classes are separate factory
    /// types; each one takes an IStepFactory in its constructor and hands its own task and result
    /// delegates to it, so they all produce the same CommissioningOperation step types.
    /// </summary>
    internal class StepFactory : IStepFactory
    {
        /// <summary>
        /// Runs the project-wide validation service. It pushes the resulting messages into the
        /// project check status and fails the step when the validation result has errors.
        /// </summary>
        internal class ValidationStepFactory : IValidationStepFactory
        {
            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StepFactory.ValidationStepFactory));
            private readonly IValidationService validationService;
            private readonly IDispatcher dispatcher;
            private readonly IProjectCheckStatus projectCheckStatus;
            private readonly IStepFactory stepFactory;

            public ValidationStepFactory(IStepFactory stepFactory, IValidationService validationService, IDispatcher dispatcher, IProjectCheckStatus projectCheckStatus)
            {
                this.stepFactory = stepFactory;
                this.validationService = validationService;
                this.dispatcher = dispatcher;
                this.projectCheckStatus = projectCheckStatus;
            }

            public IStep<IValidationResult> Create()
            {
                return stepFactory.Create(
                    async () =>
                    {
                        // ConfigureAwait(false) lets the continuation resume on any thread, so the
                        // status update below is queued through the dispatcher instead of being
                        // made directly on that thread.
                        var validationMessages = await validationService.ValidateInternal().ConfigureAwait(false);
                        dispatcher.Action(() => { projectCheckStatus.SetMessages(validationMessages.Messages.ToArray()); }, DispatcherPriority.Normal, true);
                        // The raw validation result becomes the step's value, so consumers of
                        // IStep<IValidationResult>.Result see the same messages that were pushed
                        // to the project check status.
                        return validationMessages;
                    },
                    (result) =>
                    {
                        // A null Messages collection is replaced by an empty array here and
                        // guarded with null-conditionals below, so a result without messages still
                        // produces a Result. Each message is logged at debug level first.
                        foreach (ValidationMessage validationMessage in result.Messages ?? Array.Empty<ValidationMessage>())
                            StepFactory.ValidationStepFactory.Log.Debug(validationMessage);

                        // Status depends only on HasErrors. SystemMessage prefers the first
                        // Error-level message and falls back to the first Critical one. With
                        // messages [Warning w, Critical c, Error e] it is e's text; with [Warning
                        // w, Critical c] it is c's text; with neither level present it is null.
                        return new Result
                        {
                            Status = result.HasErrors ? ResultLevel.Error : ResultLevel.Success,
                            ErrorDetail = Resources.Resources.ValidationErrorDetail,
                            SystemMessage = result.Messages?.FirstOrDefault(m => m.Level == Core.Contracts.Validation.ErrorLevel.Error)?.ToString()
                                            ?? result.Messages?.FirstOrDefault(m => m.Level == Core.Contracts.Validation.ErrorLevel.Critical)?.ToString()
                        };
                    },
                    "ValidationStepFactory");
            }
        }

        /// <summary>
        /// Runs the validator registered under the DeviceSpecific key against the device this
        /// factory was built for. Its messages are added to the project check status, and the step
        /// fails when that validator reports an error.
        /// </summary>
        internal class DeviceSpecificValidationStepFactory : IDeviceSpecificValidationStepFactory
        {
            /// <summary>
            /// Keyed lookup of validator constructors. Only the DeviceSpecific entry is used by
            /// this factory, and it is applied to physicalDeviceModel.
            /// </summary>
            private readonly IIndex<ValidatorBase.ValidatorTypeEnum, Func<IPhysicalDeviceModel, IValidatorAsync>> createDeviceValidator;
            private readonly IStepFactory stepFactory;
            private readonly IPhysicalDeviceModel physicalDeviceModel;
            private readonly IDispatcher dispatcher;
            private readonly IProjectCheckStatus projectCheckStatus;

            public DeviceSpecificValidationStepFactory(IStepFactory stepFactory, IIndex<ValidatorBase.ValidatorTypeEnum, Func<IPhysicalDeviceModel, IValidatorAsync>> createDeviceValidator, IPhysicalDeviceModel deviceModel, IDispatcher dispatcher, IProjectCheckStatus projectCheckStatus)
            {
                this.physicalDeviceModel = deviceModel;
                this.dispatcher = dispatcher;
                this.projectCheckStatus = projectCheckStatus;
                this.stepFactory = stepFactory;
                this.createDeviceValidator = createDeviceValidator;
            }

            public IStep Create()
            {
                IStepFactory stepFactory = this.stepFactory;
                Func<Task<bool>> getTask = async () =>
                {
                    // The lookup and the validator construction happen inside the task, so every
                    // execution of the step gets a freshly created validator for the device rather
                    // than one shared across runs.
                    Func<IPhysicalDeviceModel, IValidatorAsync> createValidator = this.createDeviceValidator[ValidatorBase.ValidatorTypeEnum.DeviceSpecific];
                    IValidatorAsync deviceSpecificValidator = createValidator(this.physicalDeviceModel);
                    IEnumerable<ValidationMessage> validationMessages = await deviceSpecificValidator.ValidateAsync().ConfigureAwait(false);
                    // Messages are appended one by one with AddMessage rather than replacing the
                    // list. They therefore accumulate on top of whatever the general validation
                    // step already set in the project check status.
                    this.dispatcher.Action(() => validationMessages.ForEach(this.projectCheckStatus.AddMessage), DispatcherPriority.Normal, true);
                    // The task's value means "has error", so true maps to ResultLevel.Error in
                    // createResult below and false maps to Success.
                    return deviceSpecificValidator.HasError();
                };
                Func<bool, IResult> createResult = result => new Result
                {
                    Status = result ? ResultLevel.Error : ResultLevel.Success,
                    ErrorDetail = Resources.Resources.ValidationErrorDetail
                };
                // The description comes from reflection inside Create. The declaring type is the
                // nested factory, so ToString yields the namespace-qualified name with a plus sign
                // between outer and nested class, for example
                // ...Models.StepFactory+DeviceSpecificValidationStepFactory.
                return stepFactory.Create(getTask, createResult, MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }
        }

        /// <summary>
        /// Toggles the critical commissioning section. A step from this factory leaves the section
        /// when it is active and enters it otherwise, so one such step placed before a critical
        /// part and another placed after it bracket that part.
        /// </summary>
        internal class CriticalCommissioningSectionStepFactory : ICriticalCommissioningSectionStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ICriticalCommissioningSection criticalCommissioningSection;

            public CriticalCommissioningSectionStepFactory(IStepFactory stepFactory, ICriticalCommissioningSection criticalCommissioningSection)
            {
                this.stepFactory = stepFactory;
                this.criticalCommissioningSection = criticalCommissioningSection;
            }

            public IStep Create()
            {
                // Uses the overload without a result delegate, so the outer Create supplies a
                // default CommissioningOperation.Result as the step's result.
                return this.stepFactory.Create(new Func<Task>(this.EnterCriticalSection));
            }

            private Task EnterCriticalSection()
            {
                if (this.criticalCommissioningSection.Active)
                {
                    this.criticalCommissioningSection.Leave();
                }
                else
                {
                    this.criticalCommissioningSection.Enter();
                }
                // The method is used as Func<Task>, so the Result carried inside this completed
                // task is not read by the step. The step's result comes from the default result
                // delegate.
                return Task.FromResult(new Result
                {
                    Status = ResultLevel.Success
                });
            }
        }

        /// <summary>
        /// Asks the device connection to start commissioning, then checks whether the connection
        /// reports the pre-commissioning state.
        /// </summary>
        internal class EnterDeviceCommissioningStateStepFactory : IDeviceCommissioningStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IStatefulDeviceConnection deviceConnection;

            public EnterDeviceCommissioningStateStepFactory(IStepFactory stepFactory, IStatefulDeviceConnection deviceConnection)
            {
                this.stepFactory = stepFactory;
                this.deviceConnection = deviceConnection;
            }

            public IStep Create()
            {
                // The result delegate takes no argument. It reads IsPreCommissioning and State
                // after CommissioningStartedAsync has finished, so the status reflects the
                // connection's state at that moment rather than a value returned by the call. The
                // SystemMessage is always filled, even on success.
                return this.stepFactory.Create(
                    () => this.deviceConnection.CommissioningStartedAsync(),
                    () => new Result
                    {
                        Status = this.deviceConnection.IsPreCommissioning ? ResultLevel.Success : ResultLevel.Error,
                        ErrorDetail = Resources.Resources.DeviceCommissioningErrorDetail,
                        SystemMessage = $"Failed to enter precommissioning state. Device is in {this.deviceConnection.State}"
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }
        }

        /// <summary>
        /// Runs the hash based merge between the project stream read from the device, the device
        /// model and the repository, and maps the merge outcome to a step result.
        /// </summary>
        internal class HashBasedDataMergeControllerStepFactory : IHashBasedDataMergeControllerStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IMergeController hashBasedMergeController;
            private readonly IPhysicalDeviceModel physicalDeviceModel;
            private readonly IRepository repository;

            public HashBasedDataMergeControllerStepFactory(IStepFactory stepFactory, IMergeController hashBasedMergeController, IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
            {
                this.stepFactory = stepFactory;
                this.hashBasedMergeController = hashBasedMergeController;
                this.physicalDeviceModel = physicalDeviceModel;
                this.repository = repository;
            }

            /// <summary>
            /// obvobexProjectStream.Result is read only when this step executes, so the step
            /// producing the stream must already have run. CreateAsync is used because CreateResult
            /// returns a task.
            /// </summary>
            public IStep Create(IStep<Stream> obvobexProjectStream)
            {
                return this.stepFactory.CreateAsync(
                    () => this.hashBasedMergeController.ExecuteMerge(this.physicalDeviceModel, this.repository, obvobexProjectStream.Result),
                    this.CreateResult,
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            /// <summary>
            /// Maps merge outcomes as follows. ObvobexOutdated becomes Error with its own detail.
            /// Success and Nop both become Success. Canceled becomes Canceled with a detail. Any
            /// other enum value keeps the default Status of a new Result.
            /// </summary>
            private Task<IResult> CreateResult(HashBasedDataMergeResultType mergeResult)
            {
                var result = new Result();
                switch (mergeResult)
                {
                    case HashBasedDataMergeResultType.ObvobexOutdated:
                        result.Status = ResultLevel.Error;
                        result.ErrorDetail = Resources.Resources.ProjectUserDataMergeErrorObvobexOutdated;
                        break;
                    case HashBasedDataMergeResultType.Success:
                    case HashBasedDataMergeResultType.Nop:
                        result.Status = ResultLevel.Success;
                        break;
                    case HashBasedDataMergeResultType.Canceled:
                        result.Status = ResultLevel.Canceled;
                        result.ErrorDetail = Resources.Resources.ProjectUserDataMergeCanceled;
                        break;
                }
                return Task.FromResult((IResult)result);
            }
        }

        /// <summary>
        /// Compares the commissioning upload GUIDs for the device against the repository through
        /// the backup identifier step, then converts the returned decision into a step result.
        /// </summary>
        internal class BackupIdentifierStepFactory : IBackupIdentifierStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IPhysicalDeviceModel physicalDeviceModel;
            private readonly IBackupIdentifierStep backupIdentifierStep;
            private readonly IRepository repository;

            public BackupIdentifierStepFactory(IStepFactory stepFactory, IPhysicalDeviceModel physicalDeviceModel, IBackupIdentifierStep backupIdentifierStep, IRepository repository)
            {
                this.stepFactory = stepFactory;
                this.physicalDeviceModel = physicalDeviceModel;
                this.backupIdentifierStep = backupIdentifierStep;
                this.repository = repository;
            }

            public IStep Create()
            {
                return this.stepFactory.CreateAsync(
                    () => this.backupIdentifierStep.CheckCommissioningUploadGuids(this.physicalDeviceModel, this.repository),
                    this.CreateResult,
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            /// <summary>
            /// UserCancelled and AbortCommissioning both end in Canceled with the same
            /// backup-canceled detail. OverwriteDevice lets the sequence continue with Success.
            /// Other values keep the default Status of a new Result.
            /// </summary>
            private Task<IResult> CreateResult(BackupIdentifierStepResultType mergeResult)
            {
                var result = new Result();
                switch (mergeResult)
                {
                    case BackupIdentifierStepResultType.UserCancelled:
                    case BackupIdentifierStepResultType.AbortCommissioning:
                        result.Status = ResultLevel.Canceled;
                        result.ErrorDetail = Resources.Resources.CommissioningBackupCanceled;
                        break;

                    case BackupIdentifierStepResultType.OverwriteDevice:
                        result.Status = ResultLevel.Success;
                        break;
                }
                return Task.FromResult((IResult)result);
            }
        }

        /// <summary>
        /// Updates the stored commissioning snapshots for this device from the project stream
        /// produced by an earlier step.
        /// </summary>
        internal class CommissioningSnapshotPersistenceStepFactory : ICommissioningSnapshotPersistenceStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IPhysicalDeviceModel device;
            private readonly ISnapshotPersistenceService snapshotPersistenceService;

            public CommissioningSnapshotPersistenceStepFactory(IStepFactory stepFactory, IPhysicalDeviceModel device, ISnapshotPersistenceService snapshotPersistenceService)
            {
                this.stepFactory = stepFactory;
                this.device = device;
                this.snapshotPersistenceService = snapshotPersistenceService;
            }

            public IStep Create(IStep<Stream> obvobexProjectStream, IRepository repository)
            {
                return this.stepFactory.Create(
                    () => this.CreateAndPersistSnapshot(obvobexProjectStream.Result, repository),
                    () => new Result { Status = ResultLevel.Success },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private async Task CreateAndPersistSnapshot(Stream obvobexProjectStream, IRepository repository)
            {
                // A null stream from the earlier step skips the update entirely. The step's result
                // delegate reports Success in either case.
                if (obvobexProjectStream != null)
                {
                    await this.snapshotPersistenceService.UpdateSnapshots(obvobexProjectStream, this.device.DeviceId, repository);
                }
            }
        }

        /// <summary>
        /// Writes this device's commissioning snapshot GUID into the project stream produced by an
        /// earlier step.
        /// </summary>
        internal class AddSnapshotGuidFileToZipStepFactory : IAddSnapshotGuidFileToZipStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ISnapshotPersistenceService snapshotPersistenceService;
            private readonly IPhysicalDeviceModel device;
            private readonly IObvobexProjectStreamPatcher obvobexProjectService;

            public AddSnapshotGuidFileToZipStepFactory(IStepFactory stepFactory, IPhysicalDeviceModel device, ISnapshotPersistenceService snapshotPersistenceService, IObvobexProjectStreamPatcher obvobexProjectService)
            {
                this.device = device;
                this.stepFactory = stepFactory;
                this.snapshotPersistenceService = snapshotPersistenceService;
                this.obvobexProjectService = obvobexProjectService;
            }

            public IStep Create(IStep<Stream> obvobexProjectStream, IRepository repository)
            {
                return this.stepFactory.Create(
                    () => this.CreateAndAddObvobexProjectFile(obvobexProjectStream, repository),
                    () => new Result
                    {
                        Status = ResultLevel.Success
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task CreateAndAddObvobexProjectFile(IStep<Stream> obvobexProjectStream, IRepository repository)
            {
                // The null-conditionals pass a null device id when no device was injected, and a
                // null GUID when GetSnapshot returns nothing. The patcher receives these values as
                // they are.
                ICommissioningSnapshotModel snapshotModel = this.snapshotPersistenceService.GetSnapshot(this.device?.DeviceId, repository);
                // AddCommissioningSnapshotGuid returns nothing, so any change it makes is to the
                // stream object held by the earlier step. Later steps that read that step's Result
                // get the same object.
                this.obvobexProjectService.AddCommissioningSnapshotGuid(snapshotModel?.CommissioningSnapshotGuid, obvobexProjectStream.Result);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Moves a pending GUID out of ICommissioningSnapshotGuid and into the device's snapshot
        /// model.
        /// </summary>
        internal class UpdateCommissioningSnapshotGuidFactory : IUpdateCommissioningSnapshotGuidFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ICommissioningSnapshotGuid commissioningSnapshotGuid;
            private readonly ISnapshotPersistenceService snapshotService;
            private readonly IPhysicalDeviceModel device;
            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StepFactory.UpdateCommissioningSnapshotGuidFactory));

            public UpdateCommissioningSnapshotGuidFactory(IStepFactory stepFactory, ISnapshotPersistenceService snapshotService, IPhysicalDeviceModel device, ICommissioningSnapshotGuid commissioningSnapshotGuid)
            {
                this.stepFactory = stepFactory;
                this.snapshotService = snapshotService;
                this.device = device;
                this.commissioningSnapshotGuid = commissioningSnapshotGuid;
            }

            public IStep Create(IRepository repository)
            {
                return this.stepFactory.Create(
                    () => this.SaveCurrentCommissioningGuid(repository),
                    () => new Result
                    {
                        Status = ResultLevel.Success
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task SaveCurrentCommissioningGuid(IRepository repository)
            {
                // Pop is called only when GuidAvailable is true. A run with no pending GUID
                // therefore leaves the snapshot model untouched and still reports Success.
                if (this.commissioningSnapshotGuid.GuidAvailable)
                {
                    string guid = this.commissioningSnapshotGuid.Pop();
                    ICommissioningSnapshotModel snapshotModel = this.snapshotService.GetSnapshot(this.device.DeviceId, repository);
                    // The GUID is assigned to the model that GetSnapshot returned. This step calls
                    // no save of its own and logs the stored value at debug level.
                    snapshotModel.CommissioningSnapshotGuid = guid;
                    StepFactory.UpdateCommissioningSnapshotGuidFactory.Log.Debug("Stored " + guid + " to snapshot model");
                }
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Stores newly generated GUIDs for this device in the snapshot model through the snapshot
        /// persistence service.
        /// </summary>
        internal class CommissioningUploadGuidStepFactory : ICommissioningUploadGuidStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IPhysicalDeviceModel device;
            private readonly ISnapshotPersistenceService snapshotPersistenceService;

            public CommissioningUploadGuidStepFactory(IStepFactory stepFactory, IPhysicalDeviceModel device, ISnapshotPersistenceService snapshotPersistenceService)
            {
                this.stepFactory = stepFactory;
                this.device = device;
                this.snapshotPersistenceService = snapshotPersistenceService;
            }

            public IStep Create(IRepository repository)
            {
                return this.stepFactory.Create(
                    () => this.CreateAndPersistUploadGuid(repository),
                    () => new Result
                    {
                        Status = ResultLevel.Success
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task CreateAndPersistUploadGuid(IRepository repository)
            {
                // Each execution generates two independent random GUIDs, so running the step again
                // replaces both stored values. Which value each argument position holds is defined
                // by UpdateSnapshotModel.
                this.snapshotPersistenceService.UpdateSnapshotModel(this.device.DeviceId, Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), repository);

                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Clears the commissioning undo entries once commissioning has reached the point where
        /// this step is placed.
        /// </summary>
        internal class PersistCommissioningChangesStepFactory : IPersistCommissioningChangesStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ICommissioningContext commissioningContext;

            public PersistCommissioningChangesStepFactory(IStepFactory stepFactory, ICommissioningContext commissioningContext)
            {
                this.stepFactory = stepFactory;
                this.commissioningContext = commissioningContext;
            }

            public IStep Create()
            {
                return this.stepFactory.Create(
                    () => ClearCommissioningUndoService(),
                    () => new Result
                    {
                        Status = ResultLevel.Success
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task ClearCommissioningUndoService()
            {
                // The undo service is resolved from the commissioning context at execution time,
                // not when the step is built. If the context returns null, nothing is cleared and
                // the step still reports Success.
                ICommissioningUndoService commissioningUndoService = this.commissioningContext.Resolve<ICommissioningUndoService>();
                commissioningUndoService?.ClearEntriesMidCommissioning();
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Runs the sub-device synchronization for this device against the injected repository.
        /// </summary>
        internal class SubDeviceSynchronizationOperationStepFactory : ISubDeviceSynchronizationOperationStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ISubDeviceSynchronizationOperation deviceSynchronizationOperation;
            private readonly IPhysicalDeviceModel deviceModel;
            private readonly IRepository readonlyRepository;

            public SubDeviceSynchronizationOperationStepFactory(IStepFactory stepFactory, ISubDeviceSynchronizationOperation deviceSynchronizationOperation,
                IPhysicalDeviceModel deviceModel, IRepository readonlyRepository)
            {
                this.stepFactory = stepFactory;
                this.deviceSynchronizationOperation = deviceSynchronizationOperation;
                this.deviceModel = deviceModel;
                this.readonlyRepository = readonlyRepository;
            }

            public IStep Create()
            {
                return this.stepFactory.Create(
                    this.SynchronizeDeviceAsync, () => new Result
                    {
                        Status = ResultLevel.Success
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task SynchronizeDeviceAsync()
            {
                // Execute is called synchronously. The method returns an already completed task
                // only after synchronization has finished on the calling thread.
                this.deviceSynchronizationOperation.Execute(this.deviceModel, this.readonlyRepository);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Lets the commissioning plug-in composite generate the data for this device. The
        /// GenerationResult becomes the step's value, which later steps such as the data creator
        /// read.
        /// </summary>
        internal class CommissioningPlugInCompositeStepFactory : ICommissioningPlugInCompositeStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ICommissioningPlugInComposite commissioningPlugInComposite;
            private readonly IPhysicalDeviceModel deviceModel;
            private readonly IRepository readonlyRepository;

            public CommissioningPlugInCompositeStepFactory(IStepFactory stepFactory, ICommissioningPlugInComposite commissioningPlugInComposite,
                IPhysicalDeviceModel deviceModel, IRepository readonlyRepository)
            {
                this.stepFactory = stepFactory;
                this.commissioningPlugInComposite = commissioningPlugInComposite;
                this.deviceModel = deviceModel;
                this.readonlyRepository = readonlyRepository;
            }

            public IStep<GenerationResult> Create()
            {
                // GenerateData runs synchronously and is wrapped in a completed task. Failures are
                // reported through HasException on the GenerationResult: such a result marks the
                // step as Error and uses the exception's message as SystemMessage.
                return this.stepFactory.Create(
                    () => Task.FromResult(this.commissioningPlugInComposite.GenerateData(this.deviceModel, this.readonlyRepository)),
                    (result) => new Result
                    {
                        Status = result.HasException ? ResultLevel.Error : ResultLevel.Success,
                        ErrorDetail = Resources.Resources.CommissioningPluginCompositeErrorDetail,
                        SystemMessage = result.Exception?.Message
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }
        }

        /// <summary>
        /// Saves pending repository changes as a step, so the save happens at a fixed position in
        /// the sequence.
        /// </summary>
        internal class SaveChangesStepFactory : ISaveChangesStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IRepository repository;

            public SaveChangesStepFactory(IStepFactory stepFactory, IRepository repository)
            {
                this.stepFactory = stepFactory;
                this.repository = repository;
            }

            /// <summary>
            /// The arguments are captured when the step is built and used unchanged each time it
            /// runs. historyKey defaults to an empty string.
            /// </summary>
            public IStep Create(bool undoable, string historyKey = "", params LocalizationElement[] localizationParams)
            {
                return this.stepFactory.Create(
                    () => this.SaveChangesAsync(undoable, historyKey, localizationParams),
                    () => new Result
                    {
                        Status = ResultLevel.Success
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task SaveChangesAsync(bool undoable, string historyKey, params LocalizationElement[] localizationParams)
            {
                // Argument order differs from Create: SaveChanges takes historyKey first, then
                // undoable, then the localization parameters.
                repository.SaveChanges(historyKey, undoable, localizationParams);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Decrypts the filtered project stream produced by an earlier step. The decrypted stream
        /// becomes this step's value.
        /// </summary>
        internal class DecryptionStepFactory : IDecryptionStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ICommissioningCryptoService commissioningCryptoService;

            public DecryptionStepFactory(IStepFactory stepFactory, ICommissioningCryptoService commissioningCryptoService)
            {
                this.stepFactory = stepFactory;
                this.commissioningCryptoService = commissioningCryptoService;
            }

            public IStep<Stream> Create(IStep<Stream> filteredProjectStream)
            {
                // The crypto result is a local variable captured by both delegates, so the task
                // must run before the result delegate reads it. The result delegate resets it to
                // null afterwards, so the closures do not keep the crypto result alive.
                ICommissioningCryptoResult commissioningCryptoResult = null;
                return this.stepFactory.Create(
                    async () =>
                    {
                        Stream result = filteredProjectStream.Result;
                        // The earlier step's stream is cast to MemoryStream, which throws
                        // InvalidCastException for any other stream type. It is then passed
                        // through CloneStreamAsync, and the returned MemoryStream, not the
                        // original, goes to Decrypt.
                        MemoryStream memoryStreamFilteredZipData = await ((MemoryStream)result).CloneStreamAsync().ConfigureAwait(false);
                        // Dekryptieren.
                        commissioningCryptoResult = this.commissioningCryptoService.Decrypt(memoryStreamFilteredZipData);
                        // When Decrypt returns null, the step value is null. The result delegate
                        // then sees no exception and reports Success.
                        return commissioningCryptoResult?.GetResultStream();
                    },
                    unused =>
                    {
                        var stepResult = new Result()
                        {
                            Status = commissioningCryptoResult?.Exception == null ? ResultLevel.Success : ResultLevel.Error,
                            ExceptionMessage = commissioningCryptoResult?.Exception?.Message,
                            SystemMessage = commissioningCryptoResult?.Exception?.Message
                        };
                        commissioningCryptoResult = null;
                        return stepResult;
                    },
                    "DecryptionStepFactory.Create");
            }
        }

        /// <summary>
        /// Encrypts the project stream produced by an earlier step and exposes the encrypted stream
        /// as this step's value.
        /// </summary>
        internal class EncryptionStepFactory : IEncryptionStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ICommissioningCryptoService commissioningDataService;

            public EncryptionStepFactory(IStepFactory stepFactory, ICommissioningCryptoService commissioningDataService)
            {
                this.stepFactory = stepFactory;
                this.commissioningDataService = commissioningDataService;
            }

            public IStep<Stream> Create(IStep<Stream> projectStream)
            {
                ICommissioningCryptoResult commissioningCryptoResult = null;
                return this.stepFactory.Create(
                    () =>
                    {
                        // Unlike the decryption step, the stream is not cloned: the earlier step's
                        // object is cast to MemoryStream and given directly to Encrypt.
                        Stream result = projectStream.Result;
                        // Verschlüsseln.
                        commissioningCryptoResult = this.commissioningDataService.Encrypt((MemoryStream)result);
                        return Task.FromResult(commissioningCryptoResult?.GetResultStream());
                    },
                    unused =>
                    {
                        // Success when Encrypt reported no exception. Otherwise Error, with the
                        // exception's message copied into both ExceptionMessage and SystemMessage.
                        var stepResult = new Result()
                        {
                            Status = commissioningCryptoResult.Exception == null ? ResultLevel.Success : ResultLevel.Error,
                            ExceptionMessage = commissioningCryptoResult.Exception?.Message,
                            SystemMessage = commissioningCryptoResult.Exception?.Message
                        };
                        // Resetting the captured variable keeps the closures from holding on to
                        // the crypto result after the step's result is built.
                        commissioningCryptoResult = null;
                        return stepResult;
                    },
                    "EncryptionStepFactory.Create");
            }
        }

        /// <summary>
        /// Exports the generated commissioning data and filters the resulting project stream for
        /// one device. The filtered stream becomes the step's value.
        /// </summary>
        internal class CommissioningDataCreatorStepFactory : ICommissioningDataCreatorStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ICommissioningDataCreator commissioningDataCreator;
            private readonly IProjectStreamingService projectStreamingService;

            public CommissioningDataCreatorStepFactory(IStepFactory stepFactory, ICommissioningDataCreator commissioningDataCreator, IProjectStreamingService projectStreamingService)
            {
                this.stepFactory = stepFactory;
                this.commissioningDataCreator = commissioningDataCreator;
                this.projectStreamingService = projectStreamingService;
            }

            public IStep<Stream> Create(IStep<GenerationResult> generatedData, IPhysicalDeviceModel device = null)
            {
                // The device check runs when the step is built, not when it executes. A missing
                // device therefore throws ArgumentException during sequence setup, even though the
                // parameter defaults to null.
                if (device == null)
                    throw new ArgumentException("The parameter 'device' must not be null.");

                // generatedData.Result is read at execution time. A null filtered stream gives
                // Error with the data creator detail; any stream gives Success with an empty
                // detail.
                return this.stepFactory.Create(() => this.ModifyProjectStream(generatedData.Result, device),
                (result) => new Result { Status = result == null ? ResultLevel.Error : ResultLevel.Success, ErrorDetail = result == null ? Resources.Resources.CommissioningDataCreatorErrorDetail : string.Empty }, MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private async Task<Stream> ModifyProjectStream(GenerationResult generatedProject, IPhysicalDeviceModel device)
            {
                // The exported stream is disposed when the using block ends. The stream returned
                // by FilterProjectEntries must therefore remain usable on its own, since it
                // becomes the step's value.
                using (Stream incomingStream = await this.commissioningDataCreator.ExportAsync(generatedProject).ConfigureAwait(false))
                {
                    return await this.projectStreamingService.FilterProjectEntries(incomingStream, device).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Fetches the project stream from the device through the device stream provider held by
        /// the commissioning context.
        /// </summary>
        internal class DeviceProjectFetcherStepFactory : IDeviceProjectFetcherStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IRepository repository;
            private readonly ICommissioningContext commissioningContext;

            public DeviceProjectFetcherStepFactory(IStepFactory stepFactory, IRepository repository, ICommissioningContext commissioningContext)
            {
                this.stepFactory = stepFactory;
                this.repository = repository;
                this.commissioningContext = commissioningContext;
            }

            public IStep<Stream> Create(bool getNew)
            {
                // The result delegate ignores the stream and always reports Success, including
                // when Get returned null.
                return this.stepFactory.Create(
                    () => GetProject(getNew),
                    (result) => new Result { Status = ResultLevel.Success },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private async Task<Stream> GetProject(bool getNew)
            {
                // The provider is resolved at execution time. With getNew true, Reset is called
                // before Get; with false, Get runs on the provider as it stands.
                IDeviceStreamProvider deviceStreamProvider = this.commissioningContext.Resolve<IDeviceStreamProvider>();
                if (getNew)
                {
                    deviceStreamProvider.Reset();
                }

                return await deviceStreamProvider.Get(this.repository);
            }
        }

        /// <summary>
        /// Reads the current device configuration over the stateful connection. The command result
        /// becomes the step's value, which the set-configuration and NTP steps consume.
        /// </summary>
        internal class GetDeviceConfigurationStepFactory : IGetDeviceConfigurationStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IStatefulDeviceConnection deviceConnection;
            private readonly ILocalizedResultFactory localizedResultFactory;
            private readonly IPhysicalDeviceModel physicalDeviceModel;

            public GetDeviceConfigurationStepFactory(IStepFactory stepFactory, IStatefulDeviceConnection deviceConnection, ILocalizedResultFactory localizedResultFactory, IPhysicalDeviceModel deviceModel)
            {
                this.physicalDeviceModel = deviceModel;
                this.localizedResultFactory = localizedResultFactory;
                this.stepFactory = stepFactory;
                this.deviceConnection = deviceConnection;
            }

            public IStep<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>> Create()
            {
                // CreateAsync is needed because the result delegate awaits the localized response.
                // cr.Result may be null, in which case a null error is passed to the localizer.
                return this.stepFactory.CreateAsync(
                    () => this.deviceConnection.GetDeviceConfigurationIpcAsync(false, true),
                    async (cr) => new Result()
                    {
                        Status = cr.Success ? ResultLevel.Success : ResultLevel.Error,
                        ErrorDetail = Resources.Resources.GetDeviceConfigErrorDetail,
                        SystemMessage = await this.localizedResultFactory.CreateLocalizedResponse(cr.Success, cr.Result?.Error, this.physicalDeviceModel?.PackageId).ConfigureAwait(false)
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }
        }

        /// <summary>
        /// Sends configuration values to the device and waits for it to become ready for
        /// commissioning. The values are derived from the configuration read by an earlier step,
        /// the device model, the open project and the device's feature set.
        /// </summary>
        internal class SetDeviceConfigurationStepFactory : ISetDeviceConfigurationStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly ICurrentProjectProvider currentProjectProvider;
            private readonly IPhysicalDeviceModel model;
            private readonly IStatefulDeviceConnection deviceConnection;
            private readonly ILocalizedResultFactory localizedResultFactory;
            private readonly IFeatureService featureService;

            public SetDeviceConfigurationStepFactory(IStatefulDeviceConnection deviceConnection, IStepFactory stepFactory, ICurrentProjectProvider currentProjectProvider, IPhysicalDeviceModel model, ILocalizedResultFactory localizedResultFactory, IFeatureService featureService)
            {
                this.localizedResultFactory = localizedResultFactory;
                this.featureService = featureService;
                this.deviceConnection = deviceConnection;
                this.stepFactory = stepFactory;
                this.currentProjectProvider = currentProjectProvider;
                this.model = model;
            }

            public IStep Create(IStep<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>> getCurrentDeviceConfig)
            {
                return this.stepFactory.CreateAsync(
                    async () =>
                    {
                        // The earlier step and its nested Result properties may each be null. In
                        // that case CreateDeviceConfigAsync receives null and treats the device as
                        // reporting no names and no project.
                        var parameter = await this.CreateDeviceConfigAsync(getCurrentDeviceConfig?.Result?.Result).ConfigureAwait(false);
                        // The built key/value pairs are sent, and the call waits until the device
                        // is ready for commissioning. Its command result feeds the status mapping
                        // below.
                        return await this.deviceConnection.SetDeviceConfigAndWaitToGetReadyForCommissioning(parameter);
                    },
                    async (cr) => new Result()
                    {
                        Status = cr.Success ? ResultLevel.Success : ResultLevel.Error,
                        ErrorDetail = Resources.Resources.DeviceError,
                        SystemMessage = await this.localizedResultFactory.CreateLocalizedResponse(cr.Success, cr.Result?.Error, this.model?.PackageId).ConfigureAwait(false)
                    }, MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            /// <summary>
            /// Builds only the entries the device needs. Example: the model's LogicalName is Pump1
            /// and the device reports Pump0, so DeviceName=Pump1 is added; if both are Pump1, no
            /// DeviceName entry is sent. Project, and NTP when a project is open, are always added.
            /// </summary>
            private async Task<KeyValuePair<string, string>[]> CreateDeviceConfigAsync(IGdsResponseForGetDeviceConfiguration config)
            {
                IDictionary<string, string> deviceConfig = new Dictionary<string, string>();
                string logicalName = config?.LogicalName;
                string entityName = config?.EntityName;
                string projectOid = config?.ProjectId;

                // string.Equals with a null argument is false. When no configuration was read,
                // both DeviceName and AppDeviceName are therefore sent. The model's own names must
                // be non-null, because Equals is called on them.
                if (!model.LogicalName.Equals(logicalName))
                    deviceConfig.Add("DeviceName", model.LogicalName);

                if (!model.EntityName.Equals(entityName))
                    deviceConfig.Add("AppDeviceName", model.EntityName);

                // The project id the device itself reported is sent back unchanged; it is null
                // when no configuration was read.
                deviceConfig.Add("Project", projectOid);

                // NTP entries are added only when a project is open. XmlConvert formats the flag
                // as lowercase true or false.
                if (currentProjectProvider?.GetCurrentOpenedProject() != null)
                {
                    deviceConfig.Add("Ntp", XmlConvert.ToString(currentProjectProvider.GetCurrentOpenedProject().NtpActive));
                    deviceConfig.Add("NtpServerAddress", currentProjectProvider.GetCurrentOpenedProject().NtpServerAddress);
                }

                // The time is sent only to devices with the TimeFormatting feature. DateTime.Now
                // is local time, and the format puts plus signs instead of colons between hour,
                // minute and second.
                bool isFeatureAvailable = await featureService.IsFeatureAvailable(model, FeatureEnum.TimeFormatting).ConfigureAwait(false);
                if (isFeatureAvailable)
                {
                    deviceConfig.Add("Time", DateTime.Now.ToString("yyyy-MM-ddTHH+mm+ss"));
                }

                // The pairs come out in the dictionary's enumeration order.
                return deviceConfig.ToArray();
            }
        }

        /// <summary>
        /// Turns connection command states into user-facing text.
        /// </summary>
        internal class LocalizedConnectionStateFactory : ILocalizedConnectionStateFactory
        {
            /// <summary>
            /// Static so that other nested factories, such as the export step, can localize without
            /// an instance. Four states map to resource strings; Succeeded and any unlisted value
            /// return the enum name, so Succeeded yields the text Succeeded.
            /// </summary>
            public static string Localize(ConnectionCommandResultState state)
            {
                switch (state)
                {
                    case ConnectionCommandResultState.CommunicationProhibited:
                        return Resources.Resources.DeviceCommandExecutionCurrentlyNotPossible;

                    case ConnectionCommandResultState.ResourceUnavailable:
                        return Resources.Resources.DeviceCommandFailedResourceUnavailable;

                    case ConnectionCommandResultState.TransportLayerFailure:
                        return Resources.Resources.DeviceCommandFailedDueToTransportLayerFailure;

                    case ConnectionCommandResultState.UserCanceled:
                        return Resources.Resources.DeviceCommandCanceledByUser;

                    case ConnectionCommandResultState.Succeeded:
                    default:
                        return state.ToString();
                }
            }

            public string CreateLocalizedConnectionState(ConnectionCommandResultState state)
            {
                return Localize(state);
            }
        }

        /// <summary>
        /// Copies the NTP settings from the device configuration read earlier into the currently
        /// opened project when the project asks for them.
        /// </summary>
        internal class SaveNtpToProjectStepFactory : ISaveNtpToProjectStepFactory
        {
            private readonly IRepository repository;
            private readonly IRepositoryFactory repositoryFactory;
            private readonly ICurrentProjectProvider currentProjectProvider;
            private readonly IStepFactory stepFactory;

            public SaveNtpToProjectStepFactory(IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider, IRepository repository, IStepFactory stepFactory)
            {
                this.repositoryFactory = repositoryFactory;
                this.currentProjectProvider = currentProjectProvider;
                this.repository = repository;
                this.stepFactory = stepFactory;
            }

            public IStep Create(IStep<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>> getCurrentDeviceConfig)
            {
                return this.stepFactory.Create(
                    () => this.SaveNtpToProject(getCurrentDeviceConfig?.Result?.Result),
                    () => new Result
                    {
                        Status = ResultLevel.Success
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task SaveNtpToProject(IGdsResponseForGetDeviceConfiguration config)
            {
                IProjectModel project = this.currentProjectProvider.GetCurrentOpenedProject();
                // The device's NTP settings are copied into the project only when a device
                // configuration was read and the project has NTP switched on but no server
                // address. Otherwise the project keeps its own values.
                if (config != null && project != null && project.NtpActive && string.IsNullOrEmpty(project.NtpServerAddress))
                {
                    // The project is updated and saved through a repository created from the
                    // injected one, and that inner repository is disposed at the end of the block.
                    using (var innerRepo = this.repositoryFactory.CreateRepository(this.repository))
                    {
                        // Ntp is nullable, and null counts as false. A device that reports no NTP
                        // state therefore switches the project's NTP flag off, even though the
                        // condition above required it to be on.
                        project.NtpActive = config.Ntp != null && (bool)config.Ntp;
                        project.NtpServerAddress = config.NtpServerAddress;
                        innerRepo.Update<IProjectModel>(project);
                        innerRepo.SaveChanges(false);
                    }
                }

                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Stamps the device model with the time of this download and saves that as a history
        /// entry.
        /// </summary>
        internal class SetLastDownloadToProjectStepFactory : ISetLastDownloadToProjectStepFactory
        {
            private readonly IRepository repository;
            private readonly IRepositoryFactory repositoryFactory;
            private readonly IPhysicalDeviceModel deviceModel;
            private readonly IStepFactory stepFactory;
            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StepFactory.SetLastDownloadToProjectStepFactory));

            public SetLastDownloadToProjectStepFactory(IRepositoryFactory repositoryFactory, IRepository repository, IStepFactory stepFactory, IPhysicalDeviceModel deviceModel)
            {
                this.repositoryFactory = repositoryFactory;
                this.repository = repository;
                this.stepFactory = stepFactory;
                this.deviceModel = deviceModel;
            }

            public IStep Create()
            {
                return this.stepFactory.Create(
                    this.SetLastDownloadToProject,
                    () => new Result
                    {
                        Status = ResultLevel.Success
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task SetLastDownloadToProject()
            {
                using (var innerRepo = this.repositoryFactory.CreateRepository(this.repository))
                {
                    // UtcNow is used, and LastDataSync copies the same value, so after a download
                    // both timestamps are equal.
                    this.deviceModel.LastDownload = DateTime.UtcNow;
                    this.deviceModel.LastDataSync = this.deviceModel.LastDownload;
                    innerRepo.Update<IPhysicalDeviceModel>(this.deviceModel);
                    // The save is recorded under the DeviceDownloaded history key, with the
                    // device's entity name as its localization parameter, and the timestamp is
                    // logged.
                    innerRepo.SaveChanges("DeviceDownloaded", false, new LocalizationElement(this.deviceModel.EntityName, false));
                    StepFactory.SetLastDownloadToProjectStepFactory.Log.Info(string.Format("PROJECTDOWNLOAD: LastDownload: {0}", this.deviceModel.LastDownload));
                }
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Downloads a commissioning data package to the device and maps the HTTP outcome to a step
        /// result. A variant performs the call without a package.
        /// </summary>
        internal class UploadCommissioningStreamStepFactory : IUploadCommissioningStreamStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IDownloadOperation downloadOperation;
            private readonly IPhysicalDeviceModel deviceModel;
            /// <summary>
            /// Fixed for the factory instance and passed to every upload step it builds.
            /// </summary>
            private readonly bool applicationDataReset;
            private readonly ILocalizedResultFactory localizedResultFactory;

            public UploadCommissioningStreamStepFactory(IStepFactory stepFactory, IDownloadOperation downloadOperation,
                IPhysicalDeviceModel deviceModel, bool applicationDataReset, ILocalizedResultFactory localizedResultFactory)
            {
                this.localizedResultFactory = localizedResultFactory;
                this.stepFactory = stepFactory;
                this.downloadOperation = downloadOperation;
                this.deviceModel = deviceModel;
                this.applicationDataReset = applicationDataReset;
            }

            public IStep Create(IStep<Stream> createDataPackage)
            {
                // createDataPackage?.Result is read at execution time, so the package-building
                // step must already have run. A null step reference passes a null stream.
                return this.stepFactory.CreateAsync(() => this.downloadOperation.DownloadAsync(this.deviceModel, createDataPackage?.Result,
                        this.applicationDataReset, new CancellationTokenSource().Token, false),
                    this.CreateResult,
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            /// <summary>
            /// Calls DownloadAsync with a null stream and no reset. In this mode no HTTP result is
            /// expected.
            /// </summary>
            public IStep CreateSkipUpload()
            {
                return this.stepFactory.CreateAsync(() => this.downloadOperation.DownloadAsync(this.deviceModel, null, false, new CancellationTokenSource().Token, false),
                    this.CreateResultForSkipUpload,
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            /// <summary>
            /// A null HTTP result is Success. Any returned result gives a Warning with a fixed
            /// explanatory message, so this variant reports only Success or Warning.
            /// </summary>
            private Task<IResult> CreateResultForSkipUpload(HttpClientResult downloadAsyncResult)
            {
                IResult result = new Result()
                {
                    Status = ResultLevel.Success
                };
                if (downloadAsyncResult != null)
                {
                    result = new Result()
                    {
                        Status = ResultLevel.Warning,
                        SystemMessage = "Expected to skip upload of project file. So there should not be any http result, because there should not have been any http communication"
                    };
                }
                return Task.FromResult(result);
            }

            /// <summary>
            /// A null result is Error with the DeviceError detail and an empty SystemMessage. Error
            /// level becomes Fatal with the raw Information text, and Warning level stays Warning
            /// with a localized response. Levels not matched keep Success.
            /// </summary>
            private async Task<IResult> CreateResult(HttpClientResult result)
            {
                ResultLevel status = ResultLevel.Success;
                string errorDetail = string.Empty;
                string systemMessage = string.Empty;

                if (result != null)
                {
                    switch (result.Level)
                    {
                        case ErrorLevel.Error:
                            status = ResultLevel.Fatal;
                            errorDetail = Resources.Resources.DownloadProjectFailed;
                            systemMessage = result.Information;
                            break;

                        case ErrorLevel.Okay:
                            status = ResultLevel.Error;
                            errorDetail = Resources.Resources.DeviceError;
                            systemMessage = await this.localizedResultFactory.CreateLocalizedResponse(result.CommissioningExecuted(), result,
                                this.deviceModel?.PackageId).ConfigureAwait(false);
                            break;

                        case ErrorLevel.Warning:
                            status = ResultLevel.Warning;
                            errorDetail = Resources.Resources.DeviceWarning;
                            systemMessage = await this.localizedResultFactory.CreateLocalizedResponse(result.CommissioningExecuted(), result,
                                this.deviceModel?.PackageId).ConfigureAwait(false);
                            break;
                    }
                }
                else
                {
                    status = ResultLevel.Error;
                    errorDetail = Resources.Resources.DeviceError;
                }

                return new Result
                {
                    Status = status,
                    ErrorDetail = errorDetail,
                    SystemMessage = systemMessage
                };
            }
        }

        /// <summary>
        /// Creates device settings when the device needs them and downloads them. Devices that do
        /// not need settings pass without any download.
        /// </summary>
        internal class UploadDeviceSettingsStepFactory : IUploadDeviceSettingsStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IDownloadOperation downloadOperation;
            private readonly IPhysicalDeviceModel deviceModel;
            private readonly ILocalizedResultFactory localizedResultFactory;
            private readonly IDeviceSettingsCreator deviceSettingsCreator;

            public UploadDeviceSettingsStepFactory(IStepFactory stepFactory, IDownloadOperation downloadOperation, IPhysicalDeviceModel deviceModel, ILocalizedResultFactory localizedResultFactory, IDeviceSettingsCreator deviceSettingsCreator)
            {
                this.stepFactory = stepFactory;
                this.downloadOperation = downloadOperation;
                this.deviceModel = deviceModel;
                this.localizedResultFactory = localizedResultFactory;
                this.deviceSettingsCreator = deviceSettingsCreator;
            }

            public IStep Create()
            {
                return this.stepFactory.CreateAsync(() => this.CreateAndDownloadDeviceSettings(this.deviceModel), this.CreateResult, nameof(Create));
            }

            /// <summary>
            /// Three outcomes are possible. If CheckNecessityAsync is false, the result is
            /// NotSupported and nothing is downloaded. A null export gives Failed. Otherwise the
            /// stream is downloaded with the final argument set to true, and its HTTP result is
            /// returned with Created.
            /// </summary>
            private async Task<CreateAndDownloadResult> CreateAndDownloadDeviceSettings(IPhysicalDeviceModel device)
            {
                if (await (this.deviceSettingsCreator.CheckNecessityAsync(device)).ConfigureAwait(false))
                {
                    var stream = await (this.deviceSettingsCreator.ExportAsync(device)).ConfigureAwait(false);
                    if (stream != null)
                    {
                        var result = await (this.downloadOperation.DownloadAsync(device, stream, false, new CancellationTokenSource().Token, true)).ConfigureAwait(false);
                        return new CreateAndDownloadResult { CreationResult = CreationResult.Created, DownloadResult = result };
                    }
                    return new CreateAndDownloadResult { CreationResult = CreationResult.Failed };
                }
                return new CreateAndDownloadResult { CreationResult = CreationResult.NotSupported };
            }

            /// <summary>
            /// NotSupported matches no case and keeps Success with empty texts. Failed gives Error
            /// with the settings-creation texts.
            /// </summary>
            private async Task<IResult> CreateResult(CreateAndDownloadResult result)
            {
                ResultLevel status = ResultLevel.Success;
                string errorDetail = string.Empty;
                string systemMessage = string.Empty;

                switch (result.CreationResult)
                {
                    case CreationResult.Created:
                        var httpResult = result.DownloadResult;
                        // A Created outcome without an HTTP result is treated as a device error.
                        // Levels not matched keep Success.
                        if (httpResult != null)
                        {
                            switch (httpResult.Level)
                            {
                                case ErrorLevel.Error:
                                    status = ResultLevel.Error;
                                    errorDetail = Resources.Resources.DownloadProjectFailed;
                                    systemMessage = httpResult.Information;
                                    break;

                                case ErrorLevel.Okay:
                                    status = ResultLevel.Error;
                                    errorDetail = Resources.Resources.DeviceError;
                                    systemMessage = await this.localizedResultFactory.CreateLocalizedResponse(httpResult.CommissioningExecuted(), httpResult,
                                        this.deviceModel?.PackageId).ConfigureAwait(false);
                                    break;

                                case ErrorLevel.Warning:
                                    status = ResultLevel.Warning;
                                    errorDetail = Resources.Resources.DeviceWarning;
                                    systemMessage = await this.localizedResultFactory.CreateLocalizedResponse(httpResult.CommissioningExecuted(), httpResult,
                                        this.deviceModel?.PackageId).ConfigureAwait(false);
                                    break;
                            }
                        }
                        else
                        {
                            status = ResultLevel.Error;
                            errorDetail = Resources.Resources.DeviceError;
                        }
                        break;

                    case CreationResult.Failed:
                        status = ResultLevel.Error;
                        errorDetail = Resources.Resources.CreatingDeviceSettingsFailedHeader;
                        systemMessage = Resources.Resources.CreatingDeviceSettingsFailedMessage;
                        break;
                }

                return new Result
                {
                    Status = status,
                    ErrorDetail = errorDetail,
                    SystemMessage = systemMessage
                };
            }

            /// <summary>
            /// Pairs the creation outcome with the HTTP result. DownloadResult is set only for
            /// Created.
            /// </summary>
            private class CreateAndDownloadResult
            {
                public CreationResult CreationResult { get; set; }

                public HttpClientResult DownloadResult { get; set; }
            }

            private enum CreationResult
            {
                NotSupported,
                Created,
                Failed,
            }
        }

        /// <summary>
        /// Has the device export its project back through a freshly created export operation. Any
        /// failure is reported as a Warning.
        /// </summary>
        internal class ExportProjectToDeviceOperationStepFactory : IExportProjectToDeviceOperationStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly Func<IExportProjectToDeviceOperation> createExportProjectToDeviceOperation;
            private readonly IPhysicalDeviceModel deviceModel;
            private readonly ILocalizedResultFactory localizedResultFactory;

            public ExportProjectToDeviceOperationStepFactory(IStepFactory stepFactory,
                Func<IExportProjectToDeviceOperation> createExportProjectToDeviceOperation, IPhysicalDeviceModel deviceModel, ILocalizedResultFactory localizedResultFactory)
            {
                this.stepFactory = stepFactory;
                this.createExportProjectToDeviceOperation = createExportProjectToDeviceOperation;
                this.deviceModel = deviceModel;
                this.localizedResultFactory = localizedResultFactory;
            }

            public IStep Create()
            {
                // A new export operation is created from the delegate on each execution and asked
                // to save the project for this device.
                return this.stepFactory.CreateAsync(
                    () => this.createExportProjectToDeviceOperation?.Invoke().SaveProject(this.deviceModel, new CancellationTokenSource().Token),
                    this.CreateResult,
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            /// <summary>
            /// This mapping yields only Success or Warning. A null HTTP result with a successful
            /// command gives Success with empty texts.
            /// </summary>
            private async Task<IResult> CreateResult(IConnectionCommandResult<HttpClientResult> commandresult)
            {
                HttpClientResult result = commandresult.Result;
                ResultLevel commissioningStepStatusSeverity = ResultLevel.Success;
                string errorDetail = string.Empty;
                string systemMessage = string.Empty;

                if (result != null)
                {
                    switch (result.Level)
                    {
                        case ErrorLevel.Error:
                            commissioningStepStatusSeverity = ResultLevel.Warning;
                            errorDetail = Resources.Resources.DownloadProjectFailed;
                            systemMessage = result.Information;
                            break;

                        case ErrorLevel.Okay:
                            commissioningStepStatusSeverity = ResultLevel.Warning;
                            errorDetail = Resources.Resources.DeviceError;
                            systemMessage = await this.localizedResultFactory.CreateLocalizedResponse(result.CommissioningExecuted(), result,
                                this.deviceModel?.PackageId).ConfigureAwait(false);
                            break;

                        case ErrorLevel.Warning:
                            commissioningStepStatusSeverity = ResultLevel.Warning;
                            errorDetail = Resources.Resources.DeviceWarning;
                            systemMessage = await this.localizedResultFactory.CreateLocalizedResponse(result.CommissioningExecuted(), result,
                                this.deviceModel?.PackageId).ConfigureAwait(false);
                            break;
                    }
                }
                else if (!commandresult.Success)
                {
                    // With no HTTP result and a failed command, the connection state is localized
                    // through the static Localize. For example, UserCanceled gives the
                    // DeviceCommandCanceledByUser resource text.
                    commissioningStepStatusSeverity = ResultLevel.Warning;
                    errorDetail = Resources.Resources.DownloadProjectFailed;
                    systemMessage = LocalizedConnectionStateFactory.Localize(commandresult.State);
                }

                return new Result
                {
                    Status = commissioningStepStatusSeverity,
                    ErrorDetail = errorDetail,
                    SystemMessage = systemMessage
                };
            }
        }

        /// <summary>
        /// Clears the application data on the device and reports a failure as a Warning rather than
        /// an Error.
        /// </summary>
        internal class ClearAppDataStepFactory : IClearAppDataStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IStatefulDeviceConnection deviceConnection;
            private readonly ILocalizedResultFactory localizedResultFactory;
            private readonly IPhysicalDeviceModel physicalDeviceModel;
            private readonly ILocalizedConnectionStateFactory localizedConnectionStateFactory;

            public ClearAppDataStepFactory(IStepFactory stepFactory, IStatefulDeviceConnection deviceConnection,
                IPhysicalDeviceModel deviceModel, ILocalizedResultFactory localizationFactory, ILocalizedConnectionStateFactory localizedConnectionStateFactory)
            {
                this.physicalDeviceModel = deviceModel;
                this.localizedResultFactory = localizationFactory;
                this.stepFactory = stepFactory;
                this.deviceConnection = deviceConnection;
                this.localizedConnectionStateFactory = localizedConnectionStateFactory;
            }

            public IStep Create()
            {
                // CreateResult() is invoked once while the step is built. It returns the delegate
                // the step calls later.
                return this.stepFactory.CreateAsync(
                    () => this.deviceConnection.ClearAppDataAsync(true),
                    this.CreateResult(),
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Func<IConnectionCommandResult<IGdsResponseForRestart>, Task<IResult>> CreateResult()
            {
                return async (cr) =>
                {
                    // With a device response, the detail is ClearAppDataErrorDetail followed
                    // directly by DeviceError, and the message is localized from the response's
                    // error. Without one, the connection state is localized instead. In both
                    // branches a failed command is only a Warning.
                    if (cr.Result != null)
                        return new Result()
                        {
                            Status = cr.Success ? ResultLevel.Success : ResultLevel.Warning,
                            ErrorDetail = Resources.Resources.ClearAppDataErrorDetail + Resources.Resources.DeviceError,
                            SystemMessage = await this.localizedResultFactory.CreateLocalizedResponse(cr.Success, cr.Result.Error, this.physicalDeviceModel?.PackageId).ConfigureAwait(false)
                        };
                    return new Result()
                    {
                        Status = cr.Success ? ResultLevel.Success : ResultLevel.Warning,
                        ErrorDetail = Resources.Resources.ClearAppDataErrorDetail,
                        SystemMessage = this.localizedConnectionStateFactory.CreateLocalizedConnectionState(cr.State)
                    };
                };
            }
        }

        /// <summary>
        /// Prompts for the device password when the connection is unauthorized, then fails the step
        /// if the connection is still unauthorized.
        /// </summary>
        internal class AskForPasswordStepFactory : IAskForPasswordStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IStatefulDeviceConnection statefulDeviceConnection;
            private readonly IViewController viewController;

            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StepFactory.AskForPasswordStepFactory));

            public AskForPasswordStepFactory(IStepFactory stepFactory, IStatefulDeviceConnection deviceConnection, IViewController viewController)
            {
                this.viewController = viewController;
                statefulDeviceConnection = deviceConnection;
                this.stepFactory = stepFactory;
            }

            public IStep Create()
            {
                // The result delegate reads IsUnauthorized after HandlePasswordConfirmation has
                // returned. The status therefore reflects the connection at that moment.
                return this.stepFactory.Create(
                    this.HandlePasswordConfirmation,
                    () => new Result
                    {
                        Status = this.statefulDeviceConnection.IsUnauthorized ? ResultLevel.Error : ResultLevel.Success,
                        ErrorDetail = Resources.Resources.AskforPasswordErrorDetail
                    },
                    MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task HandlePasswordConfirmation()
            {
                // The connection state is logged before the authorization check.
                StepFactory.AskForPasswordStepFactory.Log.Debug(string.Format("Connectionstate: {0}", this.statefulDeviceConnection.State));

                if (this.statefulDeviceConnection.IsUnauthorized)
                {
                    // The authorization check is queued on the dispatcher without waiting for it,
                    // and the popup is opened right after. The method then returns a completed
                    // task, so the step itself does not wait for the user's input.
                    Dispatch.Action(async () => await this.statefulDeviceConnection.CheckAuthorizationAsync(true).ConfigureAwait(true), DispatcherPriority.Normal, false);

                    viewController?.OpenCommissioningPopup();
                }

                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Removes this device's pending password-change association. Once no other device has one
        /// either, it clears the ResetPassword flag on every user.
        /// </summary>
        internal class ResetUserPasswordStepFactory : IResetUserPasswordStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IRepository repository;
            private readonly IUserService userService;
            private readonly IPhysicalDeviceModel physicalDeviceModel;
            private readonly IDevicesCollectionProvider devicesCollectionProvider;

            public ResetUserPasswordStepFactory(IStepFactory stepFactory, IPhysicalDeviceModel physicalDevice, IRepository repository, IUserService userService, IDevicesCollectionProvider deviceCollectionProvider)
            {
                devicesCollectionProvider = deviceCollectionProvider;
                physicalDeviceModel = physicalDevice;
                this.userService = userService;
                this.stepFactory = stepFactory;
                this.repository = repository;
            }

            public IStep Create()
            {
                return this.stepFactory.Create(this.OnDeviceHasAppliedNewPassword,
                    () => new Result { Status = ResultLevel.Success }, MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            /// <summary>
            /// The order matters. This device's association is removed first, so the check only
            /// needs to look at the other devices. Example with devices A, B and C: when A runs
            /// while B still has an association, the flags stay; when B runs later and A and C have
            /// none, the flags are cleared.
            /// </summary>
            private Task OnDeviceHasAppliedNewPassword()
            {
                RemoveAssociation();
                if (AllDevicesAppliedNewPassword())
                {
                    ResetPasswordFlag();
                }
                return Task.CompletedTask;
            }

            private void RemoveAssociation()
            {
                // DeleteAssociations is called only when at least one associated user exists, so
                // repeated runs for the same device change nothing.
                if (repository.GetAssociatedEntities<IUserModel>(physicalDeviceModel, QualifiedName.ApplyChangedPasswordAssociation).Any())
                {
                    userService.DeleteAssociations(physicalDeviceModel, QualifiedName.ApplyChangedPasswordAssociation, repository);
                }
            }

            private bool AllDevicesAppliedNewPassword()
            {
                // Every device except this one, by Id, is checked. ToList takes a snapshot of the
                // collection before iterating.
                foreach (var device in devicesCollectionProvider.GetPhysicalDevicesBy(pd => !pd.Id.Equals(physicalDeviceModel.Id)).ToList())
                {
                    if (repository.GetAssociatedEntities<IUserModel>(device, QualifiedName.ApplyChangedPasswordAssociation).Any())
                        return false;
                }
                return true;
            }

            private void ResetPasswordFlag()
            {
                // ToList materializes the users first. The Where filter reads ResetPassword, which
                // the loop changes, and materializing keeps the iteration independent of those
                // changes.
                var users = userService.Users.Where(u => u.ResetPassword).ToList();
                foreach (var user in users)
                {
                    user.ResetPassword = false;
                    repository.Update(user);
                }
            }
        }

        /// <summary>
        /// Marks the device as NonCommissioned in the project.
        /// </summary>
        internal class ResetCommissioningStateStepFactory : IResetCommissioningStateStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IRepository repository;
            private readonly IRepositoryFactory repositoryFactory;
            private readonly IPhysicalDeviceModel physicalDeviceModel;

            public ResetCommissioningStateStepFactory(IStepFactory stepFactory, IRepository repository, IPhysicalDeviceModel physicalDeviceModel, IRepositoryFactory repositoryFactory)
            {
                this.stepFactory = stepFactory;
                this.repository = repository;
                this.physicalDeviceModel = physicalDeviceModel;
                this.repositoryFactory = repositoryFactory;
            }

            public IStep Create()
            {
                return this.stepFactory.Create(this.ResetCommissioningState,
                    () => new Result { Status = ResultLevel.Success }, MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task ResetCommissioningState()
            {
                // Writes and saves only when the state differs, so a device already marked
                // NonCommissioned causes no save.
                if (this.physicalDeviceModel.CommissioningState != CommissioningStateType.NonCommissioned)
                {
                    using (var innerRepo = this.repositoryFactory.CreateRepository(this.repository))
                    {
                        this.physicalDeviceModel.CommissioningState = CommissioningStateType.NonCommissioned;
                        innerRepo.Update<IPhysicalDeviceModel>(this.physicalDeviceModel);
                        innerRepo.SaveChanges(false);
                    }
                }
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Runs the project integrity services, either the full set or the set critical to the
        /// runtime, and maps their combined outcome to a step result.
        /// </summary>
        internal class ProjectIntegrityStepFactory : IProjectIntegrityStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IEnumerable<IProjectIntegrityService> projectIntegrityServices;
            private readonly IEnumerable<IProjectIntegrityService> gdsRuntimeCriticalIntegriyServices;

            /// <summary>
            /// Both keyed service sets are looked up once in the constructor and kept for every
            /// step this factory builds.
            /// </summary>
            public ProjectIntegrityStepFactory(IStepFactory stepFactory, IIndex<IntegrityLevel, IEnumerable<IProjectIntegrityService>> keyedIntegrityServices)
            {
                this.stepFactory = stepFactory;
                projectIntegrityServices = keyedIntegrityServices[IntegrityLevel.All];
                gdsRuntimeCriticalIntegriyServices = keyedIntegrityServices[IntegrityLevel.GdsRuntimeCritical];
            }

            public IStep CreateRepairOnly()
            {
                // Repair only. A failure gives a Warning whose detail says validation after
                // commissioning failed while commissioning itself went fine.
                return this.stepFactory.Create(this.CreateRepair, (Func<bool, IResult>)(result => new Result()
                {
                    Status = result ? ResultLevel.Success : ResultLevel.Warning,
                    ErrorDetail = Resources.Resources.ProjectValidationAfterCommissioningFailedButCommissioningWentFine
                }), MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            public IStep CreateValidateAndRepair()
            {
                // Repairs and validates the full set; a failure is only a Warning.
                return this.stepFactory.Create(this.CreateValidationAsync, (Func<bool, IResult>)(result => new Result()
                {
                    Status = result ? ResultLevel.Success : ResultLevel.Warning,
                    ErrorDetail = Resources.Resources.ProjectValidationAfterCommissioningFailedButCommissioningWentFine
                }), MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            public IStep CreateRuntimeCritical()
            {
                // Repairs and validates the runtime critical set. Here a failure is an Error with
                // its own detail.
                return this.stepFactory.Create(this.CreateRuntimeCriticalIntegrityCheckAsync, (Func<bool, IResult>)(result => new Result()
                {
                    Status = result ? ResultLevel.Success : ResultLevel.Error,
                    ErrorDetail = Resources.Resources.ProjectValidationDuringCommissioningFailed
                }), MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }

            private Task<bool> CreateRepair()
            {
                // Aggregate combines results with non-short-circuit &, so every service runs even
                // after one fails. Example: Repair results true, false, true give true&true=true,
                // then true&false=false, then false&true=false; all three services ran, and the
                // step value is false.
                return Task.FromResult(this.projectIntegrityServices.Aggregate(true, (c, s) => c & s.Repair()));
            }

            private Task<bool> CreateRuntimeCriticalIntegrityCheckAsync()
            {
                // The same non-short-circuit combination is applied over the runtime critical
                // services only.
                return Task.FromResult(this.gdsRuntimeCriticalIntegriyServices.Aggregate(true, (c, s) => c & s.RepairAndValidate()));
            }

            private Task<bool> CreateValidationAsync()
            {
                return Task.FromResult(this.projectIntegrityServices.Aggregate(true, (c, s) => c & s.RepairAndValidate()));
            }
        }

        /// <summary>
        /// Uploads firmware from a device package to the device, reboots it when the update
        /// requires that, and exposes the upload progress through a ProgressAdapter.
        /// </summary>
        internal class FirmwareUpdateStepFactory : IFirmwareUpdateStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IPhysicalDeviceModel physicalDeviceModel;
            private readonly IStatefulDeviceConnection statefulDeviceConnection;
            private readonly Func<IPackageDeviceModel, IDevicePackage> createDevicePackageAdater;
            private readonly IDeviceResolver deviceInormationResolver;
            private readonly Func<IProgress> createProgress;
            private readonly ILocalizedResultFactory localizedResultFactory;
            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StepFactory.FirmwareUpdateStepFactory));

            public FirmwareUpdateStepFactory(IStepFactory stepFactory, IPhysicalDeviceModel physicalDeviceModel, IStatefulDeviceConnection deviceConnection, IDeviceResolver deviceInormationResolver, Func<IPackageDeviceModel, IDevicePackage> createDevicePackageAdater, Func<IProgress> createProgress, ILocalizedResultFactory localizedResultFactory)
            {
                this.localizedResultFactory = localizedResultFactory;
                this.deviceInormationResolver = deviceInormationResolver;
                this.createDevicePackageAdater = createDevicePackageAdater;
                this.createProgress = createProgress;
                statefulDeviceConnection = deviceConnection;
                this.stepFactory = stepFactory;
                this.physicalDeviceModel = physicalDeviceModel;
            }

            public IStep Create(IStep<IPackageDeviceModel> targetDevicePackage)
            {
                // The progress object is created when the step is built, so each built step has
                // its own. It is shared by the upload and the adapter.
                IProgress firmwareUploadProgress = createProgress?.Invoke();

                var step = this.stepFactory.Create(
                        () => this.UpdateDevice(targetDevicePackage.Result, firmwareUploadProgress),
                        (uploadResult) => new Result
                        {
                            Status = uploadResult.Success ? ResultLevel.Success : ResultLevel.Error,
                            ErrorDetail = uploadResult.LocalizedMessage
                        },
                        "FirmwareUpdateStepFactory");

                // The wrapper forwards Execute and mirrors the progress value. It is the
                // non-generic adapter, so the returned step exposes no typed Result.
                return new ProgressAdapter(step, firmwareUploadProgress);
            }

            /// <summary>
            /// Flow: create the package adapter, resolve the connection info, upload, then act on
            /// the update outcome. A new UpdateResult counts as success, so only the paths below
            /// that replace it report failure.
            /// </summary>
            private async Task<UpdateResult> UpdateDevice(IPackageDeviceModel catalogItem, IProgress firmwareUploadProgress)
            {
                UpdateResult result = new UpdateResult();
                // The package adapter is disposed after the upload and any reboot. C# using
                // accepts null, which occurs when the factory delegate is null.
                using (IDevicePackage devicePackageAdapter = createDevicePackageAdater?.Invoke(catalogItem))
                {
                    // Connection info is looked up by device id. If it is null, a null URI and
                    // null credentials are passed to the upload.
                    IDeviceConnectionInfo deviceConnectionInfo = this.deviceInormationResolver.GetDeviceConnectionInfo(this.physicalDeviceModel.DeviceId);

                    try
                    {
                        FirmwareUpdateResult updateResult = await statefulDeviceConnection.UploadFirmwareAsync(devicePackageAdapter,
                                deviceConnectionInfo?.GetFirmwareUpdateUri(catalogItem.XmlRpcUrl?.ToString(), catalogItem.XmlRpcPort),
                                deviceConnectionInfo?.Credentials, firmwareUploadProgress)
                            .ConfigureAwait(false);

                        // ResetNeeded hands the outcome to Reboot. ResetNotRequired completes the
                        // operation and keeps success. Any other value is logged and reported as
                        // FirmwareUpdateFailed.
                        switch (updateResult)
                        {
                            case FirmwareUpdateResult.ResetNeeded:
                                result = await this.Reboot().ConfigureAwait(false);
                                break;
                            case FirmwareUpdateResult.ResetNotRequired:
                                await statefulDeviceConnection.OperationCompletedAsync(true).ConfigureAwait(false);
                                break;
                            default:
                                StepFactory.FirmwareUpdateStepFactory.Log.Info(string.Format("Failed because of {0}", updateResult));
                                result = new UpdateResult { Success = false, LocalizedMessage = Resources.Resources.FirmwareUpdateFailed };
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception chain is searched for a device exception, which is
                        // localized with the package id. A null localized message falls back to
                        // FirmwareUpdateFailed.
                        IXmlRpcGipsDeviceException deviceException = ex.GetInnerException<IXmlRpcGipsDeviceException>();
                        string errorMessage = await this.localizedResultFactory.CreateLocalizedResponse(deviceException, catalogItem?.PackageId).ConfigureAwait(false);
                        result = new UpdateResult { Success = false, LocalizedMessage = errorMessage ?? Resources.Resources.FirmwareUpdateFailed };
                    }
                }

                return result;
            }

            /// <summary>
            /// Restarts the device over the stateful connection. A successful restart returns the
            /// default UpdateResult; a failed one returns a localized message built from the
            /// restart response's error.
            /// </summary>
            private async Task<UpdateResult> Reboot()
            {
                UpdateResult rebootResult = new UpdateResult();
                StepFactory.FirmwareUpdateStepFactory.Log.Info("Firmware update succeeded, and reset required. Rebooting via gds");
                IConnectionCommandResult<IGdsResponseForRestart> restartResult = await this.statefulDeviceConnection.Reboot().ConfigureAwait(false);
                if (!restartResult.Success)
                {
                    string rebootMessage = await this.localizedResultFactory.CreateLocalizedResponse(restartResult.Success, (restartResult.Result)?.Error, this.physicalDeviceModel?.PackageId).ConfigureAwait(false);
                    rebootResult = new UpdateResult { Success = false, LocalizedMessage = rebootMessage };
                }

                return rebootResult;
            }

            /// <summary>
            /// The defaults describe success with no message, so callers replace an instance only
            /// when something fails.
            /// </summary>
            private class UpdateResult
            {
                internal bool Success { get; set; } = true;

                internal string LocalizedMessage { get; set; } = null;
            }
        }

        /// <summary>
        /// Looks up the firmware package for the device's PackageId. The package becomes the step's
        /// value, which the firmware update and wait steps consume.
        /// </summary>
        internal class GetFirmwareStepFactory : IGetFirmwareStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IPhysicalDeviceModel physicalDeviceModel;
            private readonly ILocalDevicePackageCollection firmwarePackages;

            public GetFirmwareStepFactory(IStepFactory stepFactory, IPhysicalDeviceModel physicalDeviceModel, ILocalDevicePackageCollection projectDeviceCollection)
            {
                this.stepFactory = stepFactory;
                this.physicalDeviceModel = physicalDeviceModel;
                this.firmwarePackages = projectDeviceCollection;
            }

            public IStep<IPackageDeviceModel> Create()
            {
                // The collection indexer is keyed by PackageId, and a null package gives Error.
                // ErrorDetail is formatted on every run, including success, from the firmware
                // version and the product name, which is null when ProductInformation is null.
                return this.stepFactory.Create(
                    () => Task.FromResult(this.firmwarePackages[this.physicalDeviceModel.PackageId]),
                    (package) => new Result
                    {
                        Status = package != null ? ResultLevel.Success : ResultLevel.Error,
                        ErrorDetail =
                            string.Format(Resources.Resources.FirmwarePackageMissing, this.physicalDeviceModel.FirmwareVersion.ToString(),
                                this.physicalDeviceModel.ProductInformation?.ProductName)
                    }, "GetFirmwareStepFactory");
            }
        }

        /// <summary>
        /// Waits until the device is available again after a firmware update, exposing the waiting
        /// progress through a ProgressAdapter.
        /// </summary>
        internal class WaitForMaintenanceStepFactory : IWaitForMaintenanceStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IFirmwareUpdateResultValidationService firmwareUpdateResultValidationService;
            private readonly Func<IProgress> createProgressInstance;
            private readonly IDiscoveredDeviceModel deviceModel;
            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StepFactory.WaitForMaintenanceStepFactory));

            public WaitForMaintenanceStepFactory(IStepFactory stepFactory, IFirmwareUpdateResultValidationService firmwareUpdateResultValidationService, Func<IProgress> createProgressInstance, IDiscoveredDeviceModel deviceModel)
            {
                this.stepFactory = stepFactory;
                this.firmwareUpdateResultValidationService = firmwareUpdateResultValidationService;
                this.createProgressInstance = createProgressInstance;
                this.deviceModel = deviceModel;
            }

            public IStep Create(IStep<IPackageDeviceModel> targetDevicePackage)
            {
                // Created when the step is built. Unlike the firmware step, the delegate is
                // invoked without a null check.
                IProgress progress = this.createProgressInstance();

                var step = this.stepFactory.Create(
                        () => this.WaitForMaintenance(targetDevicePackage.Result, progress),
                        (result) => new Result
                        {
                            Status = result.Failure ? ResultLevel.Error : ResultLevel.Success,
                            ErrorDetail = Resources.Resources.DeviceNotAvailable,
                            SystemMessage = result.LocalizedError
                        },
                        MethodBase.GetCurrentMethod().DeclaringType?.ToString());
                return new ProgressAdapter(step, progress);
            }

            private async Task<IFirmwareUpdateValidationResult> WaitForMaintenance(IPackageDeviceModel targetDevicePackage, IProgress progress)
            {
                // The wait uses the target package, a new CancellationTokenSource, the progress
                // object, a fixed numeric argument, and the device's description URL and Uid.
                IFirmwareUpdateValidationResult resultType = await this.firmwareUpdateResultValidationService.WaitForDevice(
                    targetDevicePackage, new CancellationTokenSource(), progress, 1800000, this.deviceModel.DeviceDescriptionUrl, this.deviceModel.Uid, null).ConfigureAwait(false);

                StepFactory.WaitForMaintenanceStepFactory.Log.Debug(string.Format("WaitForMaintenance: stoped waiting due to result {0} ", resultType));

                // Only the logging differs between outcomes. The service's result is returned
                // unchanged, and its Failure flag drives the step's Status.
                if (!resultType.Failure)
                {
                    StepFactory.WaitForMaintenanceStepFactory.Log.Debug("WaitForMaintenance: operation completed successfully");
                }
                return resultType;
            }
        }

        /// <summary>
        /// Completes the device operation on the pooled connection without uploading anything. The
        /// step always reports Success.
        /// </summary>
        internal class SkipUploadStepFactory : ISkipUploadStepFactory
        {
            private readonly IStepFactory stepFactory;
            private readonly IStatefulConnectionPool connectionPool;
            private readonly IPhysicalDeviceModel physicalDeviceModel;

            public SkipUploadStepFactory(IStepFactory stepFactory, IStatefulConnectionPool statefulConnectionPool,
                IPhysicalDeviceModel physicalDeviceModel)
            {
                this.stepFactory = stepFactory;
                connectionPool = statefulConnectionPool;
                this.physicalDeviceModel = physicalDeviceModel;
            }

            public IStep Create()
            {
                // The connection is looked up in the pool by device id when the step executes, not
                // when it is built.
                return this.stepFactory.Create(() => this.connectionPool.GetConnection(this.physicalDeviceModel?.DeviceId)?.OperationCompletedAsync(true),
                    () => new Result
                    {
                        Status = ResultLevel.Success
                    }, MethodBase.GetCurrentMethod().DeclaringType?.ToString());
            }
        }

        /// <summary>
        /// Base builder for steps without a value. When createResult is null, a default
        /// CommissioningOperation.Result is produced.
        /// </summary>
        public IStep Create(Func<Task> getTask, Func<IResult> createResult = null, string description = null) => new CommissioningOperation.Step(getTask, createResult ?? (() => new CommissioningOperation.Result()), description);

        /// <summary>
        /// Generic builder: the result delegate receives the task's value, and the step exposes
        /// that value as Result to later steps.
        /// </summary>
        public IStep<TResult> Create<TResult>(Func<Task<TResult>> getTask, Func<TResult, IResult> createResult, string description = null) => new CommissioningOperation.GenericStep<TResult>(getTask, createResult, description);

        /// <summary>
        /// Same as the generic builder, but the result delegate is asynchronous. It is used where
        /// building the Result awaits localization.
        /// </summary>
        public IStep<TResult> CreateAsync<TResult>(Func<Task<TResult>> getTask, Func<TResult, Task<IResult>> createResult, string description = null) => new CommissioningOperation.GenericStepAsync<TResult>(getTask, createResult, description);

        /// <summary>
        /// Typed variant of the progress wrapper that also forwards the wrapped step's Result.
        /// </summary>
        private class ProgressAdapter<T> : ProgressAdapter, IStep<T>, IStep, Core.Contracts.Commissioning.IProgress, INotifyPropertyChanged
        {
            private readonly IStep<T> decoratedStep;

            public ProgressAdapter(IStep<T> decoratedStep, IProgress adaptedProgress) : base(decoratedStep, adaptedProgress)
            {
                this.decoratedStep = decoratedStep;
            }

            public T Result => this.decoratedStep.Result;
        }

        /// <summary>
        /// Decorates a step so that a UI can bind to Progress. Execute is passed straight through,
        /// while the adapted IProgress value is mirrored into the Progress property.
        /// </summary>
        private class ProgressAdapter : IStep, Core.Contracts.Commissioning.IProgress, INotifyPropertyChanged, IWeakEventListenerHost
        {
            private readonly IStep decoratedStep;
            private double progress;

            public event PropertyChangedEventHandler PropertyChanged;

            public double Progress
            {
                get
                {
                    return this.progress;
                }
                private set
                {
                    // PropertyChanged is raised on every assignment, even when the value has not
                    // changed.
                    this.progress = value;
                    this.OnPropertyChanged("Progress");
                }
            }

            /// <summary>
            /// Holds the listeners registered with this adapter as host, such as the progress
            /// observer from the constructor.
            /// </summary>
            public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

            public ProgressAdapter(IStep decoratedStep, IProgress adaptedProgress)
            {
                this.decoratedStep = decoratedStep;
                // The observer watches adaptedProgress.Value and calls OnProgressChanged when it
                // changes. It is registered with this adapter as its host.
                PropertyObserverFactory.CreateStatic(adaptedProgress, () => adaptedProgress.Value, this.OnProgressChanged, false)
                    .Register(this);
            }

            /// <summary>
            /// Execution is not affected by the progress mirroring; the wrapped step's result task
            /// is returned as is.
            /// </summary>
            public Task<IResult> Execute()
            {
                return this.decoratedStep.Execute();
            }

            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            private void OnProgressChanged(IProgress decoratedProgress)
            {
                // Copies the current value from the observed progress and raises PropertyChanged
                // through the setter.
                this.Progress = decoratedProgress.Value;
            }
        }
    }
}
