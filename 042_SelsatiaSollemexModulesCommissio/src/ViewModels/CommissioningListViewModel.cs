/*
 * Drives the commissioning list by starting downloads for items that are marked and online,
 * cancelling running items, and reporting results through the async result notifier. Both commands
 * delegate their work to the commissioning aggregator. An observer on each item's IsRunning
 * re-raises IsDownloading and both commands' CanExecute when an item starts or stops. A pending
 * abort is tracked in the cancel task field, which blocks new starts and further aborts until the
 * abort's continuation clears it. When a download completes, a builder made from the downloaded
 * items produces a summary shown at Error or Success level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Modules.Commissioning.Properties;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

using IWeakCollectionChangeEventManagerProvider = Selsatia.Sollemex.Universal.Interfaces.Helper.IWeakCollectionChangeEventManagerProvider;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    public class CommissioningListViewModel : NotificationObject, ICommissioningListViewModel
    {
        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider;
        private readonly ICommissioningAggregator commissioningAggregator;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private RelayCommand startCommissioningDelegateCommand;
        private RelayCommand abortCommissioningDelegateCommand;
        private ISynchronizedObservedPropertyCollection<ICommissioningItemViewModel> isDownLoadRunningObserver;
        /// <summary>
        /// Non-null only while an abort is pending. AbortCommissioningAsync sets it and
        /// OnAbortCompleted resets it to null, and IsAborting reads it.
        /// </summary>
        private Task cancelTask;
        /// <summary>
        /// Called once for each completed download, with the exact items that were downloaded, to
        /// build the result message.
        /// </summary>
        private readonly Func<IEnumerable<ICommissioningItemViewModel>, ICommissioningNotificationBuilder> createMessageBuilder;
        private Selsatia.Sollemex.Core.Contracts.IViewModelCollection<ICommissioningItemViewModel> commissioningItems;

        public CommissioningListViewModel(
            IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider,
            ISynchronizedObservedPropertyCollectionFactory synchronizedObservedPropertyCollectionFactory,
            ICommissioningAggregator commissioningAggregator,
            IAsyncResultNotifier asyncResultNotifier,
            Func<IEnumerable<ICommissioningItemViewModel>, ICommissioningNotificationBuilder> createMessageBuilder,
            ICommissioningItemViewModelProvider commissioningItemViewModelProvider)
        {
            this.weakCollectionChangeEventManagerProvider = weakCollectionChangeEventManagerProvider;
            this.commissioningAggregator = commissioningAggregator;
            this.asyncResultNotifier = asyncResultNotifier;
            this.createMessageBuilder = createMessageBuilder;
            // Read once here and never refetched, so CommissiongList always returns this
            // reference.
            this.commissioningItems = commissioningItemViewModelProvider.CommissiongList;

            // Add callback to collection datagrid binds to. 
            this.isDownLoadRunningObserver =
                synchronizedObservedPropertyCollectionFactory.Create<ICommissioningItemViewModel>(
                    CommissiongList,
                    nameof(ICommissioningItemViewModel.IsRunning),
                    item => NotifyColumnVisibility());

            // The command parameter is ignored. CanStartCommissioning requires at least one marked
            // online item, which is the same condition that keeps StartCommissioningAsync from
            // throwing.
            this.startCommissioningDelegateCommand = new RelayCommand(ignored => StartCommissioningAsync(), ignored => CanStartCommissioning());
            // The abort command ignores its parameter too, and CanAbortCommissioning only allows
            // it while something is running and no abort is pending.
            this.abortCommissioningDelegateCommand = new RelayCommand(ignored => AbortCommissioningAsync(), ignored => CanAbortCommissioning());
        }

        #region Public Properties

        /// <summary>
        /// Gets all running and possible/waiting commissiong items
        /// </summary>
        public Selsatia.Sollemex.Core.Contracts.IViewModelCollection<ICommissioningItemViewModel> CommissiongList
        {
            get
            {
                return this.commissioningItems;
            }
        }

        /// <summary>
        /// Gets the command that triggers the StartCommissioningAsync method
        /// </summary>
        public ICommand StartCommissioningCommand
        {
            get
            {
                return this.startCommissioningDelegateCommand;
            }
        }

        /// <summary>
        /// Gets the command that triggers the AbortCommissioningAsync method
        /// </summary>
        public ICommand AbortCommissioningCommand
        {
            get
            {
                return this.abortCommissioningDelegateCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether one or more items are being download
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                // Computed on every read from the items' IsRunning flags, so bindings only learn
                // of changes through the explicit raise in NotifyColumnVisibility.
                return CommissiongList.Any(item => item.IsRunning);
            }
        }

        private bool IsAborting
        {
            get
            {
                return this.cancelTask != null;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Start the commissioning for all items marked for download
        /// </summary>
        public Task StartCommissioningAsync()
        {
            // ToList fixes the selection, so the same items go to the aggregator and later into
            // the result message even if marks change during the download.
            var itemsToDownload = GetItemsMarkedForDownload().ToList();

            if (itemsToDownload.Count == 0)
            {
                // The method is not async, so this exception reaches the caller directly instead
                // of coming back as a faulted task.
                throw new ArgumentException("No items marked for download but download clicked.");
            }

            return StartCommissioningAsyncInternal(itemsToDownload);
        }

        /// <summary>
        /// Will cancel all running commissionings
        /// </summary>
        public Task AbortCommissioningAsync()
        {
            Task resultTask = null;
            // A repeated abort while one is pending gets the same pending task back instead of
            // starting a second cancel.
            if (!IsAborting)
            {
                NotifyColumnVisibility();

                // A lazy query, evaluated against the IsRunning flags at the time the aggregator
                // enumerates it.
                var itemsToCancel = GetRunningItems();
                resultTask = CreateAbortTask(itemsToCancel);
                // Storing the task makes IsAborting true, which disables both commands until
                // OnAbortCompleted clears it.
                this.cancelTask = resultTask;
            }
            else
            {
                resultTask = this.cancelTask;
            }

            return resultTask;
        }

        private static bool HasAnyItemDownloadError(IEnumerable<ICommissioningItemViewModel> itemsCompleted)
        {
            // One failed item is enough to raise the whole summary to Error level.
            return itemsCompleted.Any(vm => vm.IsError);
        }

        #endregion

        private async Task StartCommissioningAsyncInternal(IList<ICommissioningItemViewModel> items)
        {
            // Refreshes IsDownloading and both commands before waiting on the aggregator.
            this.NotifyColumnVisibility();

            try
            {
                #region wait for download task
                // ConfigureAwait(true) resumes on the captured context, so the property and
                // command notifications below run on the thread that started the download.
                await this.commissioningAggregator.DownloadAsync(items).ConfigureAwait(true);

                NotifyColumnVisibility();

                // Only reached when the aggregator's task completes without throwing.
                OnCommissioningCompleted(items);

                #endregion
            }
            catch (Exception)
            {
                // Any exception from the aggregator ends here. The per-item summary is then
                // skipped, only a generic error message is shown, and the returned task completes
                // normally.
                NotifyOnAggregatorTaskException();
            }
        }

        private void NotifyOnAggregatorTaskException()
        {
            this.asyncResultNotifier.Notify(Properties.Resources.CommissioningExceptionErrorMessage, InfoMessageEventLevel.Error);
        }
        
        private Task CreateAbortTask(IEnumerable<ICommissioningItemViewModel> itemsToCancel)
        {
            var task = commissioningAggregator.CancelAsync(itemsToCancel);

            // The continuation runs whether the cancel succeeds, faults or is cancelled, so
            // cancelTask is always cleared. The returned task completes even when the cancel
            // itself fails.
            return task
                .ContinueWith(t =>
                    {
                        OnAbortCompleted();
                    });
        }

        private void OnAbortCompleted()
        {
            this.cancelTask = null;
            NotifyColumnVisibility();
        }

        /// <summary>
        /// Turns the item sequence into a list before building the result message.
        /// </summary>
        private void OnCommissioningCompleted(IEnumerable<ICommissioningItemViewModel> items)
        {
            Notify(items.ToList());
        }

        private void Notify(IList<ICommissioningItemViewModel> itemsCompleted)
        {
            // If one or more commissioning items have been selected, the downloadwindow is opened.
            if (itemsCompleted.Any())
            {
                // if any error occurred, pass error event level.
                var infoMessageEventLevel = HasAnyItemDownloadError(itemsCompleted) ? InfoMessageEventLevel.Error : InfoMessageEventLevel.Success;
                // The builder receives exactly the items that were passed to the aggregator.
                var builder = this.createMessageBuilder(itemsCompleted);
                this.asyncResultNotifier.Notify(builder.Build(), infoMessageEventLevel);
            }
        }

        private IEnumerable<ICommissioningItemViewModel> GetItemsMarkedForDownload()
        {
            // Offline items are skipped even when marked, so they never reach the aggregator.
            return CommissiongList.Where(item => item.IsMarkedForDownload && !item.IsOffline);
        }

        private bool CanStartCommissioning()
        {
            // Example: if nothing is running, two items are marked, one of them is offline, and no
            // abort is pending, this returns true because one eligible item remains.
            return !this.IsDownloading && GetItemsMarkedForDownload().Any() && !this.IsAborting;
        }

        private IEnumerable<ICommissioningItemViewModel> GetRunningItems()
        {
            return CommissiongList.Where(item => item.IsRunning);
        }

        private bool CanAbortCommissioning()
        {
            // Abort is enabled only while at least one item runs and no earlier abort is still
            // pending.
            return this.IsDownloading && !this.IsAborting;
        }

        /// <summary>
        /// Called when running state changes, and at the start and end of download and abort.
        /// </summary>
        private void NotifyColumnVisibility()
        {
            RaisePropertyChanged(() => IsDownloading);
            this.abortCommissioningDelegateCommand.RaiseCanExecuteChanged();
            this.startCommissioningDelegateCommand.RaiseCanExecuteChanged();
        }
    }
}
