/*
 * Backs a commissioning popup that lists items taken from a provider. From it the user can start a
 * download of marked online items, abort the running ones, and delete a selected export or import
 * item through a repository. Starting checks device authorization and passwords, hands the items
 * to the aggregator and reports the outcome through the async result notifier. Aborting keeps one
 * pending cancel task in a field guarded by a lock and clears it when cancelling ends. Whenever an
 * item's IsRunning changes, or a download or abort begins or ends, IsDownloading and both command
 * states are re-raised.
 */
namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Core.Contracts;
    using Core.Contracts.Device;
    using Core.Contracts.GdsApi;
    using ConfigurationServiceClient.Repository;
    using Contracts;

    using Interfaces;
    using Universal;
    using Universal.Collections;
    using Universal.Extensions;
    using Universal.Infrastructure;
    using Universal.Mvvm;
    using Models.Controller;
    using Properties;
    using Universal.Interfaces.ViewModels;
    using Universal.Exceptions;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    #endregion

    public class CommissioningPopupViewModel : ViewModelBase, ICommissioningPopupViewModel
    {
        #region Fields

        #region Fields

        /// <summary>
        /// Holds the observer made in the constructor, which calls NotifyColumnVisibility whenever
        /// any listed item's IsRunning changes.
        /// </summary>
        private readonly ISynchronizedObservedPropertyCollection<ICommissioningItemViewModel> isDownLoadRunningObserver;

        private readonly ICommissioningAggregator commissioningAggregator;

        private readonly IAsyncResultNotifier asyncResultNotifier;

        private readonly RelayCommand startCommissioningDelegateCommand;

        private readonly RelayCommand abortCommissioningDelegateCommand;

        private readonly Func<IEnumerable<ICommissioningItemViewModel>, ICommissioningNotificationBuilder> createMessageBuilder;

        private readonly IStatefulConnectionPool connectionPool;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly Selsatia.Sollemex.Core.Contracts.IViewModelCollection<ICommissioningItemViewModel> commissioningItems;
        
        /// <summary>
        /// Continuation of the pending cancel; non-null means an abort is in progress (IsAborting),
        /// and OnAbortCompleted sets it back to null.
        /// </summary>
        private Task cancelTask;

        /// <summary>
        /// Guards writes to cancelTask from AbortCommissioningAsync and from the abort
        /// continuation, which runs as a separate task.
        /// </summary>
        private readonly object abortLock = new object();

        private RelayCommand deleteCommand;

        #endregion

        #endregion

        public CommissioningPopupViewModel(
            ISynchronizedObservedPropertyCollectionFactory synchronizedObservedPropertyCollectionFactory,
            ICommissioningAggregator commissioningAggregator,
            IAsyncResultNotifier asyncResultNotifier,
            Func<IEnumerable<ICommissioningItemViewModel>, ICommissioningNotificationBuilder> createMessageBuilder,
            ICommissioningItemViewModelProvider commissioningItemViewModelProvider,
            IStatefulConnectionPool connectionPool,
            IRepositoryFactory repositoryFactory)
        {
            this.commissioningAggregator = commissioningAggregator;
            this.asyncResultNotifier = asyncResultNotifier;
            this.createMessageBuilder = createMessageBuilder;
            this.connectionPool = connectionPool;
            this.repositoryFactory = repositoryFactory;
            this.commissioningItems = commissioningItemViewModelProvider.CommissiongList;

            // Watches "IsRunning" on the items so the buttons and IsDownloading follow items as
            // they start and finish.
            isDownLoadRunningObserver = synchronizedObservedPropertyCollectionFactory.Create<ICommissioningItemViewModel>(
                    CommissiongList,
                    "IsRunning", 
                    item =>
                        {
                            NotifyColumnVisibility();
                        });

            startCommissioningDelegateCommand = new RelayCommand(
                ignored => StartCommissioningAsync(),
                ignored => CanStartCommissioning(),
                false);
            abortCommissioningDelegateCommand = new RelayCommand(
                ignored => AbortCommissioningAsync(),
                ignored => CanAbortCommissioning(),
                false);

            Name = Resources.CommissioningName;
            // Each instance gets its own fresh identifier.
            NavigationStepId = Guid.NewGuid().ToString();

            deleteCommand = new RelayCommand(Delete, CanDelete, false);
        }

        #region Properties

        #region Public Properties

        public ICommand DeleteCommand
        {
            get
            {
                return deleteCommand;
            }
        }

        public string HelpChapter
        {
            get { return "Commissioning.htm#CommissioningMain"; }
        }

        public string Name { get; set; }

        public string NavigationStepId { get; set; }

        public Selsatia.Sollemex.Core.Contracts.IViewModelCollection<ICommissioningItemViewModel> CommissiongList
        {
            get { return commissioningItems; }
        }

        public ICommissioningItemViewModel SelectedCommissioningItem
        {
            get { return Get<ICommissioningItemViewModel>(); }
            set
            {
                Set(value);
                // CanDelete depends on the selection, so the delete command is re-evaluated
                // whenever the selection changes.
                deleteCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand StartCommissioningCommand
        {
            get { return startCommissioningDelegateCommand; }
        }

        public ICommand AbortCommissioningCommand
        {
            get { return abortCommissioningDelegateCommand; }
        }

        public bool IsDownloading
        {
            // Computed on every read and never stored, so bindings only learn of changes when
            // NotifyColumnVisibility raises them.
            get { return CommissiongList.Any(item => item.IsRunning); }
        }

        public bool IsCommissioningWindowOpen
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
            }
        }

        public bool CopyProjectToDevice
        {
            get
            {
                // Reads true if at least one Download item has the flag set. Example: with two
                // downloads and only one flagged, it reads true, and writing false clears both;
                // items with other actions are left untouched.
                return commissioningItems.Any(i =>
                    i.Model.CommissioningAction == CommissioningActionType.Download &&
                    i.Model.CopyProjectToDevice);
            }
            set
            {
                commissioningItems
                    .Where(i => i.Model.CommissioningAction == CommissioningActionType.Download)
                    .Foreach(m => m.Model.CopyProjectToDevice = value);
            }
        }

        #endregion

        #region Properties

        private bool IsAborting
        {
            get
            {
                return (cancelTask != null);
            }
        }

        #endregion

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns null instead of a task when any marked item fails the authorization check, and
        /// nothing else changes then. Items failing ValidatePassword are dropped, and if none
        /// remain an ExpectedException is thrown.
        /// </summary>
        public Task StartCommissioningAsync()
        {
            IList<ICommissioningItemViewModel> checkedItems = GetItemsMarkedForDownload().ToList();

         
            // Clears the previous run's copy failure before any check, so the result level
            // computed later reflects only this run.
            checkedItems.ForEach(foo =>
                {
                    foo.Model.CopyProjectFailed = false;
                });

            // Each check blocks until that device's connection answers, one item after another.
            if (checkedItems.Any(device => AuthentificationValid(device) == false))
            {
                return null;
            }

            // close all device details panels
            CommissiongList.ForEach(foo => foo.IsDetailsPopupOpen = false);

            // Items whose password check fails are skipped without a message, and the rest still
            // download.
            checkedItems = checkedItems.Where(i => i.ValidatePassword()).ToList();

            if (checkedItems.Count == 0)
            {
                // button should be disabled
                throw new ExpectedException("No items marked for download but download clicked.");
            }

            return StartCommissioningAsyncInternal(checkedItems);
        }

        /// <summary>
        /// While a cancel is pending, further calls start nothing and return the same task.
        /// Otherwise the items running at that moment are cancelled.
        /// </summary>
        public Task AbortCommissioningAsync()
        {
            if (!IsAborting)
            {
                NotifyColumnVisibility();
                lock (abortLock)
                {
                    // GetRunningItems is deferred, so the running items are evaluated when the
                    // aggregator enumerates them.
                    var cancelTaskResult = CreateAbortTask(GetRunningItems());

                    cancelTask = cancelTaskResult;
                }
            }
            return cancelTask;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Error outranks Warning, which outranks Success. Example: three items, one with a warning
        /// and one with CopyProjectFailed, give Error; the warning alone would give Warning.
        /// </summary>
        private static InfoMessageEventLevel GetMessageEventLevel(IList<ICommissioningItemViewModel> itemsCompleted)
        {
            if (itemsCompleted.Any(vm => vm.IsError) || itemsCompleted.Any(vm => vm.Model.CopyProjectFailed))
            {
                return InfoMessageEventLevel.Error;
            }
            if (itemsCompleted.Any(vm => vm.IsWarning))
            {
                return InfoMessageEventLevel.Warning;
            }
            return InfoMessageEventLevel.Success;
        }

        private bool AuthentificationValid(ICommissioningItemViewModel device)
        {
            // True only when the device's connection reports itself both authorized and readable;
            // the caller waits for the answer.
            IStatefulDeviceConnection connection = connectionPool.GetConnection(device.DeviceId);
            // Run off the calling thread, so the check's continuation needs no dispatcher.
            return Task.Run(() => connection.CheckAuthorizationAsync()).GetAwaiter().GetResult().AuthorizedAndReadable;
        }

        /// <summary>
        /// Exceptions from the download become error notifications, so the returned task does not
        /// fault for them. The validation catch must stay before the general one to get its own
        /// message.
        /// </summary>
        private async Task StartCommissioningAsyncInternal(IList<ICommissioningItemViewModel> items)
        {
            try
            {
                NotifyColumnVisibility();

                // ConfigureAwait(true) resumes on the captured context, so the property and
                // command notifications after it are raised there.
                await commissioningAggregator.DownloadAsync(items).ConfigureAwait(true);

                NotifyColumnVisibility();
                
                // Reached only when DownloadAsync completes without throwing.
                OnCommissioningCompleted(items);
            }
            catch (ValidationFailedException)
            {
                asyncResultNotifier.Notify(Resources.CommissioningValidationExceptionErrorMessage, InfoMessageEventLevel.Error);
            }
            catch (Exception)
            {
                asyncResultNotifier.Notify(Resources.CommissioningExceptionErrorMessage, InfoMessageEventLevel.Error);
            }
        }

        /// <summary>
        /// Only export and import items that are not running can be deleted.
        /// </summary>
        private bool CanDelete(object obj)
        {
            if(SelectedCommissioningItem == null)
            {
                return false;
            }

            bool isCorrectCommissioningAction = SelectedCommissioningItem.Model.CommissioningAction == CommissioningActionType.ExportItem || SelectedCommissioningItem.Model.CommissioningAction == CommissioningActionType.ImportItem;

            return isCorrectCommissioningAction && !SelectedCommissioningItem.IsRunning;
        }

        private void Delete(object obj)
        {
            // Deletes the selected item's model and saves the change under a change-log entry
            // carrying the device's logical name; the repository is disposed when the block ends.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                repository.Delete(SelectedCommissioningItem.Model);
                repository.SaveChanges("ChangeLogCommissionigItemModelDelete", new LocalizationElement(SelectedCommissioningItem.Model.Device.LogicalName, false));
            }
        }

        private Task CreateAbortTask(IEnumerable<ICommissioningItemViewModel> itemsToCancel)
        {
            Task cancelTask = commissioningAggregator.CancelAsync(itemsToCancel);
            // The continuation runs whether the cancel finishes, faults or is cancelled, so the
            // abort state is cleared in every case. Callers receive this continuation, not the
            // cancel task itself.
            return cancelTask.ContinueWith(t => OnAbortCompleted());
        }

        private void OnAbortCompleted()
        {
            lock (abortLock)
            {
                // Once cleared, start and abort can become enabled again when
                // NotifyColumnVisibility re-raises them.
                cancelTask = null;
            }
            NotifyColumnVisibility();
        }

        private void OnCommissioningCompleted(IEnumerable<ICommissioningItemViewModel> items)
        {
            Notify(items.ToList());
        }

        private void Notify(IList<ICommissioningItemViewModel> itemsCompleted)
        {
            // An empty list produces no notification.
            if (itemsCompleted.Any())
            {
                ICommissioningNotificationBuilder builder = createMessageBuilder(itemsCompleted);
                asyncResultNotifier.Notify(builder.Build(), GetMessageEventLevel(itemsCompleted));
            }
        }

        private IEnumerable<ICommissioningItemViewModel> GetItemsMarkedForDownload()
        {
            // Offline items are excluded even when marked, so they neither enable the start button
            // nor get downloaded.
            return CommissiongList.Where(item => item.IsMarkedForDownload && !item.IsOffline);
        }

        private bool CanStartCommissioning()
        {
            // Example: with one item running this is false. With nothing running, one marked
            // online item and no pending abort, it is true.
            return !IsDownloading && GetItemsMarkedForDownload().Any() && !IsAborting;
        }

        private IEnumerable<ICommissioningItemViewModel> GetRunningItems()
        {
            return CommissiongList.Where(item => item.IsRunning);
        }

        private bool CanAbortCommissioning()
        {
            return IsDownloading && !IsAborting;
        }

        private void NotifyColumnVisibility()
        {
            // Raising these is the only way the UI learns that the computed IsDownloading and the
            // command states have changed.
            RaisePropertyChanged(() => IsDownloading);
            abortCommissioningDelegateCommand.RaiseCanExecuteChanged();
            startCommissioningDelegateCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
