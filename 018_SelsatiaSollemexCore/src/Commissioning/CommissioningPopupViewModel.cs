/*
 * Drives the commissioning popup: starting a download, aborting it and reporting its outcome.
 * Start takes the list items that are marked and online, keeps those with an Id that pass the
 * connection's authorization check, resets their view state and hands them to the aggregator. It
 * then reports the result and, when every item succeeded, runs the post-commissioning operations.
 * Abort cancels the running items and keeps its task in cancelTask until the cancellation
 * finishes, which blocks both commands meanwhile. The item list is fetched lazily from the
 * provider and dropped when the project closes.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces.Progress;

    using Prism.Mvvm;

    public class CommissioningPopupViewModel : BindableBase, ICommissioningPopupViewModel
    {
        private readonly ISynchronizedObservedPropertyCollectionFactory synchronizedObservedPropertyCollectionFactory;
        private readonly ICommissioningAggregator commissioningAggregator;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly Func<IEnumerable<ICommissioningItemViewModel>, ICommissioningNotificationBuilder> createMessageBuilder;
        private readonly ICommissioningItemViewModelProvider commissioningItemViewModelProvider;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IEnumerable<IPostCommissioningOperation> postCommissioningOperations;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IProjectIntegrityService projectIntegrityService;

        /// <summary>
        /// Created together with the cached list and given the property name IsRunning and a
        /// callback that refreshes the command states; it is cleared with the list on project
        /// close.
        /// </summary>
        private ISynchronizedObservedPropertyCollection<ICommissioningItemViewModel> isDownLoadRunningObserver;

        private IViewModelCollection<ICommissioningItemViewModel> commissioningItems;

        /// <summary>
        /// Non-null only while an abort is pending: IsAborting reads it, and OnAbortCompleted
        /// resets it to null.
        /// </summary>
        private Task cancelTask;

        private bool isCommissioningWindowOpen;

        public CommissioningPopupViewModel(ISynchronizedObservedPropertyCollectionFactory synchronizedObservedPropertyCollectionFactory,
            ICommissioningAggregator commissioningAggregator,
            IAsyncResultNotifier asyncResultNotifier,
            Func<IEnumerable<ICommissioningItemViewModel>, ICommissioningNotificationBuilder> createMessageBuilder,
            ICommissioningItemViewModelProvider commissioningItemViewModelProvider,
            IStatefulConnectionPool connectionPool,
            IEnumerable<IPostCommissioningOperation> postCommissioningOperations,
            IRepositoryFactory repositoryFactory,
            IProjectIntegrityService projectIntegrityService,
            Prism.Events.IEventAggregator eventAggregator)
        {
            this.synchronizedObservedPropertyCollectionFactory = synchronizedObservedPropertyCollectionFactory;
            this.commissioningAggregator = commissioningAggregator;
            this.asyncResultNotifier = asyncResultNotifier;
            this.createMessageBuilder = createMessageBuilder;
            this.commissioningItemViewModelProvider = commissioningItemViewModelProvider;
            this.connectionPool = connectionPool;
            this.postCommissioningOperations = postCommissioningOperations;
            this.repositoryFactory = repositoryFactory;
            this.projectIntegrityService = projectIntegrityService;

            this.Name = Resources.CommissioningName;
            this.NavigationStepId = Guid.NewGuid().ToString();

            // Both commands discard the returned task; StartCommissioningAsyncInternal catches its
            // own exceptions and resets IsDownloading in its finally block.
            this.StartCommissioningCommand = new RelayCommand(
                ignored => { this.StartCommissioningAsync(); },
                ignored => this.CanStartCommissioning());

            this.AbortCommissioningCommand = new RelayCommand(
                ignored => { this.AbortCommissioningAsync(); },
                ignored => this.CanAbortCommissioning());

            // Clearing the cache here makes the next read of CommissiongList fetch the list again
            // and build a new observer for it.
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(_ => { this.ProjectCloseAction(); });
        }

        public string HelpChapter => @"Commissioning.htm#CommissioningMain";

        public string Name { get; set; }

        public string NavigationStepId { get; set; }

        public IViewModelCollection<ICommissioningItemViewModel> CommissiongList
        {
            get
            {
                // After the first read, the same list instance is returned until a project close
                // clears it.
                if (this.commissioningItems != null)
                {
                    return this.commissioningItems;
                }

                this.commissioningItems = this.commissioningItemViewModelProvider.CommissiongList;

                if (this.isDownLoadRunningObserver == null)
                {
                    this.isDownLoadRunningObserver =
                        this.synchronizedObservedPropertyCollectionFactory.Create(
                            this.commissioningItems,
                            "IsRunning",
                            item =>
                                {
                                    this.NotifyColumnVisibility();
                                });
                }

                return this.commissioningItems;
            }
        }

        public ICommissioningItemViewModel SelectedCommissioningItem { get; set; }

        public ICommand StartCommissioningCommand { get; }

        public ICommand AbortCommissioningCommand { get; }

        /// <summary>
        /// This property raises no change notification of its own; NotifyColumnVisibility raises
        /// it.
        /// </summary>
        public bool IsDownloading { get; internal set; }

        public bool IsCommissioningWindowOpen
        {
            get
            {
                return this.isCommissioningWindowOpen;
            }
            set
            {
                this.isCommissioningWindowOpen = value;
                this.OnPropertyChanged(() => this.IsCommissioningWindowOpen);
            }
        }

        private bool IsAborting => this.cancelTask != null;

        /// <summary>
        /// Even when nothing passes validation, the error is reported, ResetView still runs and an
        /// already completed task is returned. For example, with three marked online items where
        /// one has a null Id and one fails authorization, only the remaining item is downloaded.
        /// </summary>
        public Task StartCommissioningAsync()
        {
            var itemsMarkedForDownload = this.GetItemsMarkedForDownload();
            var validatedItems = this.ValidatePasswords(itemsMarkedForDownload).ToList();
            if (validatedItems.Any() == false)
            {
                this.asyncResultNotifier.Notify(Resources.CommissioningExceptionErrorMessage, InfoMessageEventLevel.Error);
            }

            this.ResetView();
            return validatedItems.Any() 
                ? this.StartCommissioningAsyncInternal(validatedItems.ToList()) 
                : Task.FromResult(0);
        }

        public Task AbortCommissioningAsync()
        {
            // While an abort is pending, repeated calls return the same task instead of sending a
            // second cancellation.
            if (this.IsAborting == false)
            {
                this.NotifyColumnVisibility();
                var task = this.CreateAbortTask(this.GetRunningItems());
                this.cancelTask = task;
            }

            return this.cancelTask;
        }

        /// <summary>
        /// The levels take precedence in order: any item in error or with a failed project copy
        /// gives Error, otherwise any warning gives Warning, otherwise StatusBar.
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

            return InfoMessageEventLevel.StatusBar;
        }

        private async Task StartCommissioningAsyncInternal(IList<ICommissioningItemViewModel> items)
        {
            this.IsDownloading = true;
            this.NotifyColumnVisibility();
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so the notifications and
                // completion handling that follow run on the calling context.
                await this.commissioningAggregator.DownloadAsync(items).ConfigureAwait(true);

                this.NotifyColumnVisibility();
                // Because completion handling sits inside the try, an exception from notifying or
                // from a post-commissioning operation is reported with the generic error message.
                this.OnCommissioningCompleted(items);
            }
            catch (ValidationFailedException)
            {
                this.asyncResultNotifier.Notify(Resources.CommissioningValidationExceptionErrorMessage, InfoMessageEventLevel.Error);
            }
            catch (Exception)
            {
                this.asyncResultNotifier.Notify(Resources.CommissioningExceptionErrorMessage, InfoMessageEventLevel.Error);
            }
            finally
            {
                this.IsDownloading = false;
            }
        }

        /// <summary>
        /// The filter is lazy, so CheckAuthorization runs only when the result is enumerated. Items
        /// with a null Id are dropped first and are never checked.
        /// </summary>
        private IEnumerable<ICommissioningItemViewModel> ValidatePasswords(IEnumerable<ICommissioningItemViewModel> items)
        {
            return items.Where(item => item.Model.Id != null)
                .Where(
                    item => item.Connection.CheckAuthorization());
        }

        private void ResetView()
        {
            this.CommissiongList.ForEach(
                item =>
                    {
                        item.Model.CopyProjectFailed = false;
                    });

            this.CommissiongList.ForEach(
                item =>
                    {
                        item.IsDetailsPopupOpen = false;
                    });

            this.CommissiongList.ForEach(
                item =>
                    {
                        // Progress is reset only for items that have a process whose progress is
                        // not an aggregator.
                        if (item.Process != null && item.Process.Progress is IProgressAggregator == false)
                        {
                            item.Process.Progress.Value = 0;
                        }
                    });
        }

        private Task CreateAbortTask(IEnumerable<ICommissioningItemViewModel> itemsToCancel)
        {
            // The continuation runs whether the cancellation completes, faults or is canceled, so
            // cancelTask is always cleared and the commands become available again.
            return this.commissioningAggregator.CancelAsync(itemsToCancel).ContinueWith(t => { this.OnAbortCompleted(); });
        }

        private void OnAbortCompleted()
        {
            this.cancelTask = null;
            this.NotifyColumnVisibility();
        }

        private void OnCommissioningCompleted(IList<ICommissioningItemViewModel> items)
        {
            // The report is built before DownloadSuccessful is called on the models, so it
            // reflects the flags exactly as the download left them.
            this.Notify(items);

            items.Where(i => i.IsError == false && i.IsRunning == false && i.IsCanceled == false)
                .ForEach(i => i.Model.DownloadSuccessful());

            // Post operations run only when all items ended without error, not running and not
            // canceled, and at least one operation is registered. They share one repository, which
            // is saved once after all of them have run; if an operation throws, SaveChanges is
            // skipped.
            if (items.All(i => i.IsError == false && i.IsRunning == false && i.IsCanceled == false) && this.postCommissioningOperations.Any())
            {
                using (var repository = this.repositoryFactory.CreateRepository())
                {
                    this.postCommissioningOperations.ToList()
                        .ForEach(pco => pco.Perform(repository, items.Select(d => d.Model)));

                    repository.SaveChanges();
                }
            }
        }

        private void Notify(IList<ICommissioningItemViewModel> itemsCompleted)
        {
            // The integrity check runs only for a non-empty list. When it fails, the outcome text
            // plus an extra sentence is shown as a warning, whatever the items' own outcome; an
            // empty list produces no notification at all.
            if (itemsCompleted.Any() && this.projectIntegrityService.ValidateThemAll() == false)
            {
                var builder = this.createMessageBuilder(itemsCompleted);
                this.asyncResultNotifier.Notify(
                    builder.Build() + " " + Resources.ProjectValidationAfterCommissioningFailedButCommissioningWentFine,
                    InfoMessageEventLevel.Warning);
                return;
            }

            if (itemsCompleted.Any())
            {
                var builder = this.createMessageBuilder(itemsCompleted);
                this.asyncResultNotifier.Notify(builder.Build(), GetMessageEventLevel(itemsCompleted));
            }
        }

        private IEnumerable<ICommissioningItemViewModel> GetItemsMarkedForDownload()
        {
            return
                this.CommissiongList.Where(
                    item => item.Model.IsMarkedForDownload && item.Connection.IsOffline == false);
        }

        private bool CanStartCommissioning()
        {
            // Start is allowed only when no download or abort is in progress and at least one
            // marked item is online.
            return this.IsDownloading == false && this.GetItemsMarkedForDownload().Any() && !this.IsAborting;
        }

        private IEnumerable<ICommissioningItemViewModel> GetRunningItems()
        {
            return this.CommissiongList.Where(item => item.IsRunning);
        }

        private bool CanAbortCommissioning()
        {
            // Abort is allowed only during a download and only once until the pending cancellation
            // completes.
            return this.IsDownloading && !this.IsAborting;
        }

        private void ProjectCloseAction()
        {
            this.commissioningItems = null;
            this.isDownLoadRunningObserver = null;
        }

        /// <summary>
        /// Raises change notifications for the start command and IsDownloading, then asks both
        /// commands to re-evaluate whether they can execute.
        /// </summary>
        private void NotifyColumnVisibility()
        {
            this.OnPropertyChanged(() => this.StartCommissioningCommand);
            this.OnPropertyChanged(() => this.IsDownloading);
            this.AbortCommissioningCommand.RaiseCanExecuteChanged();
            this.StartCommissioningCommand.RaiseCanExecuteChanged();
        }
    }
}
