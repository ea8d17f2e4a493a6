/*
 * Presents the KNX group addresses stored under the system settings as a list, and imports knxproj
 * files into them. Loading opens a repository, wraps its group-address child collection in an
 * observed view-model collection, runs a usage check over it, and watches it so that live filters
 * and the empty-list hint follow its changes. Importing runs through the command: the file is
 * imported with an empty password first, and a password dialog retries it when the result reports
 * a wrong password. The outcome is reported by an info message or a warning window. Deletion
 * removes the selected models through a fresh repository in one saved change.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Collections.ObjectModel;
    using Contracts;
    using Core.Contracts;
    using Core.Ui.AddressInformation;
    using Interactivity.Behaviors;
    using Interfaces;
    using Properties;
    using ConfigurationServiceClient.Contracts;
    using KnxDevices.Contracts.Services;
    using log4net;
    using Prism.Events;
    using Universal.Infrastructure;
    using Universal.Helper;
    using Universal;
    using Universal.Collections;
    using Universal.Exceptions;
    using Universal.Interfaces;
    using Universal.Logging;
    using Universal.Mvvm;
    using Universal.Types;
    using View;

    /// <summary>
    /// Implements presentation logic for Knx -GroupAddress- management.
    /// </summary>
    public class KnxGroupAddressInformationListViewModel : AddressInformationListViewModel<IGroupAddressInformationViewModel>, IKnxGroupAddressInformationListViewModel, IMultiSelect
    {
        private readonly ISelectionProvider<IGroupAddressInformationViewModel> selectedGroupAddressProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IKnxSystemSettingsService knxSystemSettingsService;
        private readonly IViewModelCreator<IGroupAddressInformationModel, IGroupAddressInformationViewModel> viewModelCreator;
        /// <summary>
        /// Builds the usage controller for a freshly loaded collection; a new controller is made on
        /// each load.
        /// </summary>
        private readonly Func<IGroupAddressInformationViewModelCollection, KnxGroupAddressInformationUsedByController> createNewUsedByController;
        private readonly IEventAggregator eventAggregator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// Builds the password dialog view model from an import callback that takes the password
        /// and a predicate that judges each result.
        /// </summary>
        private readonly Func<Func<string, Task<KnxProjImportResult>>, Func<KnxProjImportResult, bool>, IEnterKnxProjPasswordViewModel> createDialogViewModel;
        private readonly IDialogService dialogService;
        private KnxGroupAddressInformationUsedByController usedByController;
        /// <summary>
        /// Starts true so the busy indicator shows until the first load or import finishes.
        /// </summary>
        private bool showBusyIndicator = true;
        private bool hintVisibility;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(KnxGroupAddressInformationListViewModel));
        /// <summary>
        /// Kept in a field so the change handler stays referenced for as long as this view model
        /// lives.
        /// </summary>
        private WeakCollectionChangeHandler addressObserver;
        /// <summary>
        /// Holds the most recently started import so GetAwaiter can hand it to callers.
        /// </summary>
        private Task taskAwaiter;

        public KnxGroupAddressInformationListViewModel(
            IViewModelCreator<IGroupAddressInformationModel, IGroupAddressInformationViewModel> viewModelCreator,
            IKnxSystemSettingsService knxSystemSettingsService,
            IKnxProjImport importKnxOperation,
            ISelectionProvider<IGroupAddressInformationViewModel> selectedGroupAddressProvider,
            IRepositoryFactory repositoryFactory,
            Func<IGroupAddressInformationViewModelCollection, KnxGroupAddressInformationUsedByController> createNewUsedByController,
            IEventAggregator eventAggregator,
            ICurrentProjectProvider currentProjectProvider,
            Func<Func<string, Task<KnxProjImportResult>>, Func<KnxProjImportResult, bool>, IEnterKnxProjPasswordViewModel> createDialogViewModel,
            IDialogService dialogService)
        {
            this.eventAggregator = eventAggregator;
            this.createNewUsedByController = createNewUsedByController;
            this.selectedGroupAddressProvider = selectedGroupAddressProvider;
            ImportKnxOperation = importKnxOperation;
            // The command parameter is the file name; anything that is not a string arrives as
            // null and fails the empty-name check inside the import.
            ImportKnxCommand = new RelayCommand(
                async fileName =>
                {
                    await TryImportKnxProj(fileName as string).ConfigureAwait(false);
                },
                false);
            this.viewModelCreator = viewModelCreator;
            this.knxSystemSettingsService = knxSystemSettingsService;
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.createDialogViewModel = createDialogViewModel;
            this.dialogService = dialogService;
        }

        public bool HintVisibility
        {
            get { return hintVisibility; }
            set { SetProperty(ref hintVisibility, value); }
        }

        public ObservableCollection<object> SelectedItems
        {
            get { return selectedGroupAddressProvider.SelectedItems; }
            set { selectedGroupAddressProvider.SelectedItems = value; }
        }

        public RelayCommand ImportKnxCommand { get; private set; }

        public IKnxProjImport ImportKnxOperation { get; private set; }

        public bool ShowBusyIndicator
        {
            get { return showBusyIndicator; }
            set
            {
                // Raises the change notification on every assignment, even when the value is
                // unchanged.
                showBusyIndicator = value;
                this.RaisePropertyChanged(() => ShowBusyIndicator, base.RaisePropertyChanged);
            }
        }

        /// <summary>
        /// Fills the collection of existing group addresses from configuration.
        /// </summary>
        public void LoadCollection()
        {
            // Without an open project the collection is left as it is; the busy indicator is still
            // cleared and the hint refreshed below.
            if (currentProjectProvider.IsProjectOpen())
            {
                SetHintsForLoading();
                AddressinformationViewModelCollection = GetGroupAddresses(knxSystemSettingsService, viewModelCreator);
                // The usage controller works on the new collection, so it is recreated after every
                // reload and its check runs once here.
                usedByController = createNewUsedByController(AddressinformationViewModelCollection as IGroupAddressInformationViewModelCollection);
                usedByController.CheckGroupAddressUsage();

                // Any change of the collection reapplies the live filter properties and recomputes
                // the hint.
                addressObserver = new WeakCollectionChangeHandler(AddressinformationViewModelCollection, (e) =>
                {
                    this.AddressinformationViewModelCollectionCollectionChanged();
                });
            }

            ShowBusyIndicator = false;
            // Applies the filters and the hint once right away, so they match the current
            // collection even if no change event follows.
            AddressinformationViewModelCollectionCollectionChanged();
        }

        public void SetHintsForLoading()
        {
            ShowBusyIndicator = true;
            HintVisibility = false;
        }

        public void SetSelectedItems(ObservableCollection<object> collection)
        {
            SelectedItems = collection;
        }

        public void DeleteGroupAddressesCommandExecuted()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Only selected entries that are group-address view models are deleted; other
                // objects in the selection are skipped.
                foreach (var groupAddressInformationModel in SelectedItems.OfType<IGroupAddressInformationViewModel>()
                    .Select(item => item.Model))
                {
                    repository.Delete(groupAddressInformationModel);
                }

                // All deletions are saved together; the change-log argument is the full selection
                // count, so three selected items give the text 3.
                repository.SaveChanges(
                    "ChangeLogDeleteAddressInformationSelection",
                    new LocalizationElement(SelectedItems.Count.ToString(CultureInfo.InvariantCulture), false));
            }
        }

        public TaskAwaiter GetAwaiter()
        {
            // Lets callers await the latest import started by the command.
            return taskAwaiter.GetAwaiter();
        }

        public bool CanDeleteItems()
        {
            // Delete is allowed as soon as at least one item is selected, whatever its type.
            return SelectedItems.Any();
        }

        /// <summary>
        /// Gets the group addresses.
        /// </summary>
        /// <returns>the collection-view-model</returns>
        private IViewModelCollection<IGroupAddressInformationViewModel> GetGroupAddresses(
            IKnxSystemSettingsService knxSystemSettingsService,
            IViewModelCreator<IGroupAddressInformationModel, IGroupAddressInformationViewModel> viewModelCreator)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Reads the group-address models held as children of the current system settings.
                var sourceCollection = repository.GetChildCollection<IGroupAddressInformationModel>(
                    knxSystemSettingsService.SystemSettings,
                    QualifiedName.KnxGroupAddressInformations);

                Core.Contracts.ViewModelCollection<IGroupAddressInformationModel, IGroupAddressInformationViewModel> viewModels = new GroupAddressInformationViewModelCollection(sourceCollection, viewModelCreator);

                // The observer receives the source collection, the view models and the creator,
                // and is attached to the view models before they are returned.
                Core.Contracts.CollectionObserver<IGroupAddressInformationModel, IGroupAddressInformationViewModel> collectionObserver =
                    new Core.Contracts.CollectionObserver<IGroupAddressInformationModel, IGroupAddressInformationViewModel>(sourceCollection, viewModels, viewModelCreator, new WeakCollectionChangeEventManagerProvider());

                viewModels.SetObserver(collectionObserver);
                // The returned collection outlives the repository, which is disposed when this
                // block ends.
                return viewModels;
            }
        }

        private void AddressinformationViewModelCollectionCollectionChanged()
        {
            AddLiveTimeFilterProperty();
            UpdateHintVisibility();
        }

        private void AddLiveTimeFilterProperty()
        {
            // Filters are added only when the base class reports that the list view accepts them.
            if (!PossibleAddFilterOnListCollectionView())
            {
                return;
            }

            var item = AddressinformationViewModelCollection.FirstOrDefault();
            // An empty collection gets no filter properties; they are added on a later change once
            // an item exists.
            if (item != null)
            {
                AddLiveFilteringProperty("Model.EntityName");
                AddLiveFilteringProperty("DisplayValue.StyledValue");
            }
        }

        private async Task TryImportKnxProj(string fileName)
        {
            try
            {
                // The task is stored before awaiting so GetAwaiter sees it while the import runs.
                taskAwaiter = ImportKnxProj(fileName);
                await taskAwaiter.ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception e)
            {
                Log.Error(e.Message, e);
                // Any failure is logged with its exception and surfaces as
                // ImportOperationException carrying only the message.
                throw new ImportOperationException(e.Message);
            }
            finally
            {
                // Runs on success and failure alike, clearing the busy indicator and recomputing
                // the hint.
                ShowBusyIndicator = false;
                UpdateHintVisibility();
            }
        }

        private async Task ImportKnxProj(string fileName)
        {
            // A null or empty name throws outside the try below, so it reaches the caller's
            // handler without being logged here.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException();
            }

            try
            {
                var result = await TryImport(fileName).ConfigureAwait(false);
                // For a null result this yields null, which is not false, so no message is
                // published; only a result that reports no change produces the info message.
                if (result?.AnythingChanged() == false)
                {
                    eventAggregator
                        .GetEvent<SetInfoMessageEvent>()
                        .Publish(
                            new SetInfoMessageEventArgs(
                                Resources.ImportKnxProjResultMessage,
                                InfoMessageEventLevel.Information));
                }

                // The null-conditional comparison is false for a null result, so the warning needs
                // a result with at least one data point name kept because of duplicates.
                if (result?.DataPointNamesNotChangedBecauseOfDuplicatedDataPoints > 0)
                {
                    // Continuations above may run off the UI thread because of
                    // ConfigureAwait(false), so the warning window is created and shown through
                    // the application dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Window window = new ImportWarning(result.DataPointNamesNotChangedBecauseOfDuplicatedDataPoints);
                        window.Owner = Application.Current.MainWindow;
                        window.ShowDialog();
                    });
                }
            }
            catch (TaskCanceledException ex)
            {
                // A cancelled import is only logged at debug level and ends normally.
                Log.Debug(ex);
            }
            catch (Exception er)
            {
                Log.Error(er);
                // Other failures are logged and rethrown unchanged to the caller.
                throw;
            }
        }

        private async Task<KnxProjImportResult> TryImport(string fileName)
        {
            // The first attempt uses the default empty password.
            var result = await ImportKnxProjInternal(fileName).ConfigureAwait(false);
            if (Success(result))
            {
                return result;
            }

            // On a wrong password the dialog gets a callback that reruns the import with the
            // entered password, together with the same success test.
            var passwordViewModel = createDialogViewModel(
                password => ImportKnxProjInternal(fileName, password),
                Success);

            await dialogService.ShowDialogWithViewModelAsync(passwordViewModel).ConfigureAwait(false);
            // The result is whatever the dialog view model holds after the dialog closes.
            return passwordViewModel.KnxProjImportResult;
        }

        private bool Success(KnxProjImportResult result)
        {
            // Only a result flagged with a wrong password fails; a null result or PasswordWrong
            // false both count as success.
            return result?.PasswordWrong != true;
        }

        private Task<KnxProjImportResult> ImportKnxProjInternal(string fileName, string password = "")
        {
            // The import runs synchronously on the calling thread and its result is wrapped in a
            // completed task.
            return Task.FromResult(ImportKnxOperation.Execute(fileName, password));
        }

        private void UpdateHintVisibility()
        {
            // The hint shows when no collection has been loaded or when it holds no items.
            HintVisibility = AddressinformationViewModelCollection == null || !AddressinformationViewModelCollection.Any();
        }
    }
}
