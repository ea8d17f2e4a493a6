/*
 * Adds creating, deleting, copying, pasting and drag-dropping of data points for one physical
 * device to the big data point list base. Delete and existence checks open short-lived
 * repositories from the factory. Deletes go through a data point service, pastes through the
 * producer, and drops through the abstract CreateDataPoints that each subclass supplies. Paste and
 * drop run their adds inside a capability guard sized to the number of incoming items. The license
 * count status is read before and after each add, so a licensing dialog can follow when the helper
 * asks for one. Four message dialogs are built once in the constructor and reused for every
 * command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
    /// <summary>
    /// T is the row view model type; SelectedItems is filtered with OfType&lt;T&gt;, so any
    /// selected object of another type is ignored by copy and delete.
    /// </summary>
    public abstract class EditableDataPointListViewModelBase<T> : BigDataPointListViewModelBase<T>, IEditableDataPointListViewModelBase
        where T : IDataPointViewModel
    {
        private readonly Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IClipboard clipboard;
        private readonly IDataPointProducer dataPointProducer;
        private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;
        private readonly IDeviceFeatureLicensingDialogFactory dialogFactory;
        private readonly IDeviceFeatureLicenseService deviceFeatureLicenseService;

        /// <summary>
        /// These four dialogs stay null when no messageDialogCreator is passed to the constructor.
        /// </summary>
        private readonly IDialogBase canNotAddDataPointsDialog;
        private readonly IDialogBase atLeastOneSourceObjectNotFoundDialog;
        private readonly IDialogBase deleteUsedDataPointDialog;
        private readonly IDialogBase noSourceObjectFoundDialog;

        protected abstract IChannelProvider ChannelProvider { get; }
        private readonly IConstraintsService constraintsService;
        private readonly Func<IRepository, IEnumerable<IDataPointModel>, IDataPointService> createDataPointService;

        protected EditableDataPointListViewModelBase(
            IPhysicalDeviceModel physicalDeviceModel,
            Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard,
            ISelectionProvider<T> selectedDataPointProvider,
            IRepositoryFactory repositoryFactory,
            Func<IDialogBase> messageDialogCreator,
            IEventAggregator eventAggregator,
            IClipboard clipboard,
            IDataPointProducer dataPointProducer,
            ICurrentProjectProvider projectProvider,
            IDataPointOnlineMonitoringInformation onlineMonitoringInformation,
            IStatefulConnectionPool gdsDeviceConnectionPool,
            IAsyncResultNotifier resultNotifier,
            ISelectionProvider<IDataPointModel> preSelectionProvider,
            IFocusSelectionBuffer selectionBuffer,
            IDataPointContext dataPointContext,
            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService,
            IDataPointOnlineMonitoringService dataPointOnlineMonitoringService,
            IDeviceFeatureLicensingDialogFactory dialogFactory,
            IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory,
            IConstraintsService constraintsService,
            Func<IRepository, IEnumerable<IDataPointModel>, IDataPointService> createDataPointService)
            : base(
            physicalDeviceModel,
            selectedDataPointProvider,
            eventAggregator,
            projectProvider,
            onlineMonitoringInformation,
            gdsDeviceConnectionPool,
            resultNotifier,
            preSelectionProvider,
            selectionBuffer,
            dataPointContext,
            dataPointOnlineMonitoringService)
        {
            // Obtained once through the factory indexer for this device in the Datapoints context.
            // Its CountStatus is compared before and after paste and drop to decide on the
            // licensing dialog.
            this.deviceFeatureLicenseService = deviceFeatureLicenseServiceFactory[physicalDeviceModel, DeviceFeatureLicenseContextType.Datapoints];
            this.createDataPointCapabilityGuard = createDataPointCapabilityGuard;
            this.repositoryFactory = repositoryFactory;
            this.clipboard = clipboard;
            this.dataPointProducer = dataPointProducer;
            this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
            this.dialogFactory = dialogFactory;
            this.constraintsService = constraintsService;
            this.createDataPointService = createDataPointService;

            // Only the dialogs' fixed titles, contents and buttons are set here. The delete
            // dialog's content is filled in on each delete call, with the list of users.
            if (messageDialogCreator != null)
            {
                this.canNotAddDataPointsDialog = messageDialogCreator();
                this.canNotAddDataPointsDialog.Title = Resources.Resources.UnableToAddDataPointHeader;
                this.canNotAddDataPointsDialog.Content = Resources.Resources.MaximumAmountOfDataPointsExceededHint;
                this.canNotAddDataPointsDialog.Commands.Add(new MessageDialogCommand(this.canNotAddDataPointsDialog.Close, Resources.Resources.Ok, true, string.Empty));

                // The delete method proceeds only when the returned command's label equals the
                // DeleteDataPoints text, so this button's label and that comparison must stay the
                // same.
                this.deleteUsedDataPointDialog = messageDialogCreator();
                this.deleteUsedDataPointDialog.Title = Resources.Resources.DataPointsAreUsedDialogTitle;
                this.deleteUsedDataPointDialog.Commands.Add(new MessageDialogCommand(this.deleteUsedDataPointDialog.Close, Resources.Resources.DeleteDataPoints, true, string.Empty));
                this.deleteUsedDataPointDialog.Commands.Add(new MessageDialogCommand(this.deleteUsedDataPointDialog.Close, Resources.Resources.Cancel, false, string.Empty));

                // Shown by paste when only some clipboard sources still exist. Any result other
                // than null or the Cancel label continues the paste with the existing sources.
                this.atLeastOneSourceObjectNotFoundDialog = messageDialogCreator();
                this.atLeastOneSourceObjectNotFoundDialog.Title = Resources.Resources.DialogTitleAtLeastOneDataPointNotFound;
                this.atLeastOneSourceObjectNotFoundDialog.Content = Resources.Resources.DialogContentAtLeastOneDataPointNotFound;
                this.atLeastOneSourceObjectNotFoundDialog.Commands.Add(new MessageDialogCommand(this.atLeastOneSourceObjectNotFoundDialog.Close, Resources.Resources.PasteExisting, true, string.Empty));
                this.atLeastOneSourceObjectNotFoundDialog.Commands.Add(new MessageDialogCommand(this.atLeastOneSourceObjectNotFoundDialog.Close, Resources.Resources.Cancel, false, string.Empty));

                this.noSourceObjectFoundDialog = messageDialogCreator();
                this.noSourceObjectFoundDialog.Title = Resources.Resources.DialogTitleSourceDataPointsNotFound;
                this.noSourceObjectFoundDialog.Content = Resources.Resources.DialogContentSourceDataPointsNotFound;
                this.noSourceObjectFoundDialog.Commands.Add(new MessageDialogCommand(this.noSourceObjectFoundDialog.Close, Resources.Resources.Close, false, string.Empty));
            }
        }

        public event EventHandler BeginInsert;

        public event EventHandler DeletionCompleted;

        public event EventHandler DeleteTemplate;

        /// <summary>
        /// Only raises BeginInsert; a subscriber performs the actual creation.
        /// </summary>
        public void CreateDataPointCommandExecuted()
        {
            this.BeginInsert?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Deletes the selected data points through the data point service; a selected template (no stored model) only raises
        /// DeleteTemplate. When some of the data points are in use, they are deleted only if the user confirms.
        /// </summary>
        public async void DeleteDataPointsCommandExecuted()
        {
            try
            {
                // The repository lives until the service is disposed, because the service is built
                // on it.
                using (var repository = this.repositoryFactory.CreateRepository())
                {
                    var dataPointsToDelete = new List<IDataPointModel>();
                    // ToList takes a snapshot of the selection before the repository lookups.
                    foreach (var viewModel in this.SelectedItems.OfType<T>().ToList())
                    {
                        // An item whose id has no stored model is treated as a template.
                        // DeleteTemplate is raised once for each such item and carries no
                        // information about which one.
                        if (repository.GetById<IDataPointModel>(viewModel.Id) != null)
                        {
                            dataPointsToDelete.Add(viewModel.Model);
                        }
                        else
                        {
                            this.DeleteTemplate?.Invoke(this, EventArgs.Empty);
                        }
                    }

                    // The service is created even when every selected item was a template and the
                    // list is empty.
                    using (var dataPointService = this.createDataPointService(repository, dataPointsToDelete))
                    {
                        var usedDataPoints = dataPointService.GetUsedDataPoints().ToList();
                        if (usedDataPoints.Any())
                        {
                            // Builds the dialog text as the header followed by one description per
                            // line. For users A and B this gives header, newline, A, newline, B.
                            this.deleteUsedDataPointDialog.Content = usedDataPoints.Aggregate(
                                Resources.Resources.DataPointsAreUsedDialogContent,
                                (current, navigationInformation) => current + Environment.NewLine + navigationInformation.Description);
                            var command = await this.deleteUsedDataPointDialog.ShowDialogAsync();
                            // A null result or any other button returns without deleting, and the
                            // finally block still raises DeletionCompleted.
                            if (command?.Label != Resources.Resources.DeleteDataPoints)
                            {
                                return;
                            }
                        }

                        dataPointService.Delete(this.ChangeLogDeleteKey);
                    }
                }
            }
            finally
            {
                // Runs on success, on cancel and on exceptions, so listeners and save-state
                // marking are always updated.
                this.RaiseDeletionCompleted();
            }
        }

        public bool CanCopyItems()
        {
            return SelectedItems.OfType<T>().Any();
        }

        public bool CanCreateItems()
        {
            return !IsMonitoring;
        }

        public bool CanDeleteItems()
        {
            return SelectedItems.OfType<T>().Any() && !IsMonitoring;
        }

        public bool CanPasteItems()
        {
            // Pasting is possible only when the clipboard holds data in this list's format string.
            bool clipboardHasData = this.clipboard.HasData(this.ClipboardFormatString);
            return clipboardHasData && !IsMonitoring;
        }

        public void RemoveTemplates()
        {
            // ToList takes a snapshot so that items can be removed from the collection while
            // iterating. The cast to T holds because every element of the collection is a T.
            this.DataPointViewModelCollection.OfType<IDataPointViewModelTemplate>().ToList().Foreach(datapoint => this.DataPointViewModelCollection.Remove((T)datapoint));
        }

        public void CleanUpTemplates()
        {
            if (this.DataPointViewModelCollection == null)
            {
                return;
            }

            // Opens one repository per item. Any row whose id no longer resolves to a service
            // object is removed, which includes unsaved templates.
            this.DataPointViewModelCollection.Where(m => !this.DoesStillExist(m.Id)).ToList().Foreach(item => this.DataPointViewModelCollection.Remove(item));
        }

        public void CopyDataPointsCommandExecuted()
        {
            // Transfer objects are built before the clipboard is touched. A COMException from
            // clipboard access is reported as an error info message instead of propagating.
            var serializableItems = this.SelectedItems.OfType<T>().Select(m => m.CreateTransferObject()).ToArray();

            try
            {
                this.clipboard.SetData(this.ClipboardFormatString, serializableItems);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                this.EventAggregator.ShowInfoMessage(Resources.Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }
        }

        /// <summary>
        /// All of the work runs synchronously, and a completed task is returned in every case.
        /// While monitoring, the drop is ignored.
        /// </summary>
        public Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            if (this.IsMonitoring)
            {
                return Task.CompletedTask;
            }

            IList<ISerializedEntity> serializedServiceObjects = operation.GetDragItems<ISerializedEntity>().ToList();

            var oldAmount = deviceFeatureLicenseService.CountStatus;

            // The guard is sized to the number of dropped items. IfValidDo hands CreateDataPoints
            // to the guard, which has been given the can-not-add dialog for the exceeded case.
            using (IDataPointCapabilityGuard dataPointCapabilityGuard = CreateDataPointCapabilityGuard(serializedServiceObjects.Count))
            {
                dataPointCapabilityGuard.IfValidDo(() => this.CreateDataPoints(serializedServiceObjects));
            }

            var newAmount = deviceFeatureLicenseService.CountStatus;
            if (DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(oldAmount, newAmount))
            {
                dialogFactory.ShowDialog(PhysicalDevice, DeviceFeatureLicenseContextType.Datapoints);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The steps run in order: constraint check against the device channel, existence filter,
        /// dialogs for missing sources, then a guarded copy.
        /// </summary>
        public async void PasteDataPointsCommandExecuted()
        {
            IList<ISerializedServiceObject> clipboardItems = ModelSerializer.GetSerializedData<ISerializedServiceObject>(this.clipboard.GetData(this.ClipboardFormatString))
                .ToList();

            // A failed restriction stops the paste with a warning that appends the service's error
            // message.
            var restrictionResult = this.constraintsService.Evaluate(clipboardItems, this.ChannelProvider.GetChannel(this.PhysicalDevice));

            if (!restrictionResult.RestrictionOk)
            {
                this.EventAggregator.ShowInfoMessage(Resources.Resources.DuplicateErrorWithHint + restrictionResult.RestrictionErrorMessage, InfoMessageEventLevel.Warning);
                return;
            }

            // Keeps only the ids of clipboard items that still exist, opening one repository per
            // id.
            IList<IIdObject> availableSources = clipboardItems.Select(sso => sso.Id)
                .Where(this.DoesStillExist)
                .ToList();

            if (!availableSources.Any())
            {
                // The dialog is not awaited; the method returns at once.
                this.noSourceObjectFoundDialog.ShowDialogAsync();
                return;
            }

            // Example: with 5 clipboard items of which 3 still exist, this dialog is shown. If the
            // user continues, the guard below requests 3 data points.
            if (availableSources.Count != clipboardItems.Count)
            {
                Task<MessageDialogCommand> messageDialogCommandTask =
                    this.atLeastOneSourceObjectNotFoundDialog.ShowDialogAsync();

                // Awaiting the dialog waits until it closes without blocking the calling thread. Both a null
                // result and the Cancel button stop the paste. The command is recognised by
                // comparing its label with the localized Cancel text.
                MessageDialogCommand messageDialogCommand = await messageDialogCommandTask;
                if (messageDialogCommand == null ||
                    messageDialogCommand.Label.Equals(Resources.Resources.Cancel))
                {
                    return;
                }
            }

            var oldAmount = deviceFeatureLicenseService.CountStatus;
            // The guard is sized to the available sources, not to the full clipboard count.
            using (IDataPointCapabilityGuard dataPointCapabilityGuard = this.CreateDataPointCapabilityGuard(availableSources.Count))
            {
                dataPointCapabilityGuard.IfValidDo(() =>
                {
                    // The cursor scope is disposed as soon as the producer has copied the sources
                    // to the device.
                    using (MouseCursor.Create())
                    {
                        this.dataPointProducer.CopyFrom(availableSources, this.PhysicalDevice);
                    }
                });
            }

            var newAmount = deviceFeatureLicenseService.CountStatus;
            if (DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(oldAmount, newAmount))
            {
                dialogFactory.ShowDialog(PhysicalDevice, DeviceFeatureLicenseContextType.Datapoints);
            }
        }

        /// <summary>
        /// Each call creates a new guard from the factory and configures it with the device, the
        /// requested count and the dialog. The caller owns the guard and disposes it, as both
        /// callers do with using.
        /// </summary>
        public IDataPointCapabilityGuard CreateDataPointCapabilityGuard(int amountOfRequestedDataPointsToAdd)
        {
            IDataPointCapabilityGuard dataPointCapabilityGuard = this.createDataPointCapabilityGuard();
            dataPointCapabilityGuard.For(this.PhysicalDevice)
                .RequestAmountOfDataPoints(amountOfRequestedDataPointsToAdd)
                .OnCapabilityExceededShow(this.canNotAddDataPointsDialog);

            return dataPointCapabilityGuard;
        }

        protected abstract void CreateDataPoints(IList<ISerializedEntity> serializedServiceObjects);

        /// <summary>
        /// Virtual, so subclasses can extend the completion handling. Delete calls it from a
        /// finally block.
        /// </summary>
        protected virtual void RaiseDeletionCompleted()
        {
            DeletionCompleted?.Invoke(this, EventArgs.Empty);

            // Needed to be manually called in order to ensure proper marking of save state
            this.RaisePropertyChanged(() => this.SelectedItems);
        }

        /// <summary>
        /// Looks the id up as any service object, not only as a data point, using a repository
        /// disposed right after the lookup.
        /// </summary>
        private bool DoesStillExist(IIdObject id)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetById<IServiceObject>(id) != null;
            }
        }
    }
}
