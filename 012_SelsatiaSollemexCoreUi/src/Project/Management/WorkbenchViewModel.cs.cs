/*
 * Presents the user's projects as tiles next to fixed command tiles, and handles selecting,
 * filtering, sorting, importing and deleting projects. Project models from the projects service
 * are mirrored into project view models and held in ProjectTiles. The default WPF collection view
 * of ProjectTiles applies Filter and the chosen sort order. The chosen tile and sort order are
 * saved in user settings. A pending project id, from settings or from AddUserProjectEvent, selects
 * its tile as soon as that tile exists, so selection works even when the tile arrives after the
 * request.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Properties;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.Ui.Project.Management
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;

    internal class WorkbenchViewModel : BindableBase, IWorkbenchViewModel, IWeakEventListener, IWeakEventListenerHost
    {
        /// <summary>
        /// Each sort id equals the position of its entry in SortItems and is what gets saved to
        /// Settings.UserProjectsSortId, so GetExistingIndex can use a saved id directly as an
        /// index.
        /// </summary>
        private const int LastUsedSortingSortId = 0;
        private const int NameSortingSortId = 1;
        private const int CreationSortingSortId = 2;

        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly Func<IProjectModel, IProjectViewModel> projectViewModelCreator;
        private readonly Lazy<IViewController> viewController;
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly Lazy<IFirmwareUpdateTileViewModel> firmwareUpdateTileViewModel;
        private readonly Lazy<INewProjectTileViewModel> newProjectTileViewModel;
        private readonly ICollectionObserverFactory collectionObserverFactory;
        private readonly IWorkbenchProjectsService projectsService;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private IProjectSortItem selectedSortItem;
        private IWorkbenchItemViewModelBase selectedWorkbenchItem;
        private string filter = string.Empty;
        /// <summary>
        /// Seeded from settings so the tile chosen in an earlier session is reselected;
        /// TrySelectProjectTile empties it once a tile matches.
        /// </summary>
        private string lastAddedId = Settings.Default.UserProjectsSelectedItem;
        /// <summary>
        /// Built on first access of ProjectTiles, which creates the synced view models and sets the
        /// filter on the collection view.
        /// </summary>
        private Lazy<SelsatiaObservableCollection<IWorkbenchItemViewModelBase>> sortedItemsLazy;
        private Lazy<SelsatiaObservableCollection<IWorkbenchItemViewModelBase>> sortedCommandItemsLazy;
        private bool projectCollectionIsEmpty;
        /// <summary>
        /// Also watched by a collection observer so ProjectCollectionIsEmpty is recalculated on
        /// every change.
        /// </summary>
        private IObservableCollection<IProjectModel> projects;

        public WorkbenchViewModel(INavigationRequestPerformer navigationRequestPerformer, Lazy<IViewController> viewController, Func<IProjectModel, IProjectViewModel> viewModelFactory, Func<IDialogBase> messageDialogCreator, Lazy<IFirmwareUpdateTileViewModel> firmwareUpdateTileViewModel, Lazy<INewProjectTileViewModel> newProjectTileViewModel, ICollectionObserverFactory collectionObserverFactory, IEventAggregator eventAggregator, ICurrentProjectProvider currentProjectProvider, IWorkbenchProjectsService projectsService)
        {
            WeakEventListenerCollection = new WeakEventListenerCollection();

            this.viewController = viewController;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.projectViewModelCreator = viewModelFactory;
            this.messageDialogCreator = messageDialogCreator;
            this.firmwareUpdateTileViewModel = firmwareUpdateTileViewModel;
            this.newProjectTileViewModel = newProjectTileViewModel;
            this.collectionObserverFactory = collectionObserverFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.projectsService = projectsService;
            
            SortItems = new ObservableCollection<IProjectSortItem>
            {
                new ProjectSortItem(Resources.SortitemLastUsed, LastUsedSortingSortId),
                new ProjectSortItem(Resources.SortitemAlphabetic, NameSortingSortId),
                new ProjectSortItem(Resources.SortitemCreationDate, CreationSortingSortId)
            };

            // The tile of an added project is selected when it appears, and open failures are
            // shown as a dialog.
            eventAggregator.GetEvent<AddUserProjectEvent>().Subscribe(SelectNewProject);
            eventAggregator.GetEvent<OpenProjectFailedEvent>().Subscribe(ShowOpenProjectErrorDialog);

            // ConfigureAwait(true) resumes on the captured context after the import view finishes.
            ImportProjectCommand = new RelayCommand(async ignored => await this.viewController.Value.ShowImportProject().ConfigureAwait(true), false);

            // Must run after SortItems exists. Assigning the field skips the property setter, so
            // nothing is saved or refreshed here; a saved id of 5 is clamped to index 2.
            selectedSortItem = SortItems[GetExistingIndex()];

            // InitializeCollections must come first, because TrySelectProjectTile reads
            // ProjectTiles and so forces the lazy tile collection to be built.
            InitializeCollections();
            TrySelectProjectTile();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public string Filter
        {
            get
            {
                return filter;
            }

            // Does not raise PropertyChanged; the queued refresh rebuilds the view, which
            // reapplies FilterMethod with the new text.
            set
            {
                filter = value;
                RefreshWorkbenchSorting();
            }
        }

        public string HelpChapter
        {
            get
            {
                return @"main/Projects/MyProjects.htm#MyProjectsMain";
            }
        }

        public ICommand ImportProjectCommand { get; }

        public IWorkbenchItemViewModelBase SelectedWorkbenchItem
        {
            get
            {
                return selectedWorkbenchItem;
            }

            set
            {
                // Only project tiles are accepted, so null or a command tile is ignored; clearing
                // the selection is done directly on the field in OnProjectsChanged.
                if (value is IProjectViewModel projectTile && selectedWorkbenchItem != projectTile)
                {
                    selectedWorkbenchItem = value;
                    // A tile without an Id stores null, which leaves nothing to reselect next
                    // session.
                    Settings.Default.UserProjectsSelectedItem = projectTile.Id?.Id;
                    Settings.Default.Save();
                    RaisePropertyChanged(nameof(SelectedWorkbenchItem));
                }
            }
        }

        public IProjectSortItem SelectedSortItem
        {
            get
            {
                return selectedSortItem;
            }

            set
            {
                selectedSortItem = value;
                // The sort refresh is queued before the new id is saved.
                RefreshWorkbenchSorting();
                Settings.Default.UserProjectsSortId = selectedSortItem.SortId;
                Settings.Default.Save();
            }
        }

        public bool ProjectCollectionIsEmpty
        {
            get
            {
                return projectCollectionIsEmpty;
            }

            set
            {
                // Raises the notification on every set, even when the value is unchanged.
                projectCollectionIsEmpty = value;
                RaisePropertyChanged(nameof(ProjectCollectionIsEmpty));
            }
        }

        public ObservableCollection<IProjectSortItem> SortItems { get; }

        public SelsatiaObservableCollection<IWorkbenchItemViewModelBase> ProjectTiles
        {
            get
            {
                return sortedItemsLazy.Value;
            }
        }

        public SelsatiaObservableCollection<IWorkbenchItemViewModelBase> CommandTiles
        {
            get
            {
                return sortedCommandItemsLazy.Value;
            }
        }

        public bool CanDeleteProjectHandler()
        {
            // Because the setter only takes project tiles, a non-null selection is always a
            // project tile.
            return SelectedWorkbenchItem != null;
        }

        public void SelectNewProject(AddUserProjectEventArgs e)
        {
            // The tile may not exist yet; AddAndSelect calls TrySelectProjectTile again when it is
            // added.
            lastAddedId = e.ProjectId;

            TrySelectProjectTile();
        }

        public void DeleteProjectHandler()
        {
            // Deletion happens only after confirmation; the service removes the project, and the
            // resulting collection change removes its tile and clears the selection.
            if (SelectedWorkbenchItem is IProjectViewModel projectViewModel && projectViewModel.Model != null)			
            {
                var projectModel = projectViewModel.Model;
                var deleteProjectDialog = messageDialogCreator();
                if (deleteProjectDialog != null)
                {
                    deleteProjectDialog.Title = Resources.DeleteProjectDialogHeader;
                    deleteProjectDialog.Content = string.Format(CultureInfo.CurrentUICulture, Resources.DeleteProjectConfimMessage, projectModel.EntityName);
                    deleteProjectDialog.Commands.Add(new MessageDialogCommand(me =>
                    {
                        projectsService.DeleteProject(projectModel.Id.Id);
                        deleteProjectDialog.Close(me);
                    }, Resources.DeleteProjectConfirmationText, true));

                    deleteProjectDialog.Commands.Add(new MessageDialogCommand(deleteProjectDialog.Close, Resources.DeleteProjectDeclineText, false));

                    // Not awaited, so the handler returns while the dialog is still open.
                    deleteProjectDialog.ShowDialogAsync();
                }
            }
        }

        public void HandleStartUpInformation(IObvobexStartUpProject openProject)
        {
            if (openProject != null)
            {
                // Matches by project identity, so a tile hidden by the current filter can still be
                // opened.
                var valueToOpen = ProjectTiles.OfType<IProjectViewModel>().FirstOrDefault(projectViewModel => projectViewModel.Id.Equals(openProject.ProjectId));

                if (valueToOpen != null)
                {
                    valueToOpen.OpenViewCommand.Execute(null);
                    // Navigation runs only if the provider reports the project open after the
                    // command, so a failed open skips navigation.
                    if (currentProjectProvider.IsProjectOpen(valueToOpen.Model))
                    {
                        navigationRequestPerformer.PerformNavigation(openProject.NavigationRequests);
                    }
                }
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Any weak event delivered to this listener causes a re-sort and filter, and returning
            // true marks it handled.
            RefreshWorkbenchSorting();
            return true;
        }

        public bool CanShowCreateNewProject()
        {
            return true;
        }

        public void ShowCreateNewProject()
        {
            viewController.Value.ShowSelectProjectType();
        }

        private void TrySelectProjectTile()
        {
            if (!string.IsNullOrEmpty(lastAddedId))
            {
                // ToList takes a snapshot; ids are compared as strings because the pending id
                // comes from settings or event text. Command tiles give null and never match.
                var selectItem = ProjectTiles.ToList()
                    .FirstOrDefault(projectTile => ((projectTile as IProjectViewModel)?.Id?.Id.ToString() == lastAddedId));

                if (selectItem != null)
                {
                    SelectedWorkbenchItem = selectItem;
                    // The pending id is cleared only on a match, so it stays pending until its
                    // tile arrives.
                    lastAddedId = string.Empty;
                }
            }
        }

        private void InitializeCollections()
        {
            projects = projectsService.GetProjects();
            ProjectCollectionIsEmpty = !projects.Any();
            // Keeps the empty-state flag current on every add or remove.
            new CollectionObserverFactory().Observe(projects).OnChangeDo(_ => ProjectCollectionIsEmpty = !projects.Any()).Register(this);

            sortedItemsLazy = new Lazy<SelsatiaObservableCollection<IWorkbenchItemViewModelBase>>(() =>
            {
                // Each model gets a view model from projectViewModelCreator, and models and view
                // models are paired by Id.
                var adaptedCollection = SyncedViewModelCollection<IProjectModel, IProjectViewModel>.Create(projects, projectViewModelCreator, (projectViewModel, projectModel) => projectModel.Id.Equals(projectViewModel.Id));
                // Adds and removes in the synced collection reach ProjectTiles through
                // OnProjectsChanged.
                collectionObserverFactory?.Observe(adaptedCollection)?.OnChangeDo(OnProjectsChanged)?.Register(this);
                var result = new SelsatiaObservableCollection<IWorkbenchItemViewModelBase>(adaptedCollection);
                // The filter is set on the default view, which is the same view that bindings to
                // ProjectTiles use.
                var listlessView = (ListCollectionView)CollectionViewSource.GetDefaultView(result);
                listlessView.Filter = FilterMethod;
                // Safe inside the factory only because the refresh is queued: it reads
                // ProjectTiles, and reading Lazy.Value again during creation would throw.
                RefreshWorkbenchSorting();
                return result;
            });

            sortedCommandItemsLazy = new Lazy<SelsatiaObservableCollection<IWorkbenchItemViewModelBase>>(() =>
            {
                var result = new SelsatiaObservableCollection<IWorkbenchItemViewModelBase>();

                // The new-project tile and the firmware-update tile are the whole command set,
                // ordered by PrimarySortMember descending.
                result.Add(newProjectTileViewModel?.Value);
                result.Add(firmwareUpdateTileViewModel?.Value);

                var view = (ListCollectionView)CollectionViewSource.GetDefaultView(result);
                using (view.DeferRefresh())
                {
                    view.SortDescriptions.Clear();
                    view.SortDescriptions.Add(new SortDescription(nameof(IWorkbenchItemViewModelBase.PrimarySortMember), ListSortDirection.Descending));
                }

                return result;
            });
        }

        private void OnProjectsChanged(NotifyCollectionChangedEventArgs collectionChangedEventArgs)
        {
            // Removals are handled before additions, so a replace action drops the old tile before
            // the new one is queued.
            void HandleEvent()
            {
                if (collectionChangedEventArgs.OldItems is IList oldItems)
                {
                    oldItems.OfType<IWorkbenchItemViewModelBase>()
                        .Foreach(item =>
                        {
                            ProjectTiles.Remove(item);
                            if (selectedWorkbenchItem == item)
                            {
                                // The field is cleared directly because the setter ignores null,
                                // and the notification tells bindings the selection is gone.
                                selectedWorkbenchItem = null;
                                RaisePropertyChanged(nameof(SelectedWorkbenchItem));
                            }
                        });
                }

                if (collectionChangedEventArgs.NewItems is IList list)
                {
                    list.OfType<IWorkbenchItemViewModelBase>()
                        .Foreach(AddAndSelect);
                }
            }

            Dispatch.Action(HandleEvent, DispatcherPriority.Normal, true);
        }

        private void AddAndSelect(IWorkbenchItemViewModelBase projectViewModel)
        {
            void HandleEvent()
            {
                ProjectTiles.Add(projectViewModel);

                TrySelectProjectTile();
            }

            Dispatch.Action(HandleEvent, DispatcherPriority.Normal, true);
        }

        private bool FilterMethod(object predicateObject)
        {
            // A null item is always hidden. With a blank filter every item shows; otherwise only
            // project tiles are tested, and any other item is hidden.
            bool result = false;

            if (predicateObject != null)
            {
                if (string.IsNullOrWhiteSpace(Filter))
                {
                    result = true;
                }
                else
                {
                    var resultProject = predicateObject as IProjectViewModel;
                    if (resultProject != null)
                    {
                        // Case-insensitive substring match: filter "alp" matches "Alpha Line"
                        // because both become upper case.
                        result = resultProject.ProjectName.ToUpperInvariant().Contains(Filter.ToUpperInvariant());
                    }
                }
            }

            return result;
        }

        private void RefreshWorkbenchSorting()
        {
            // Rebuilds the sort inside DeferRefresh, so filter and sort are reapplied once when
            // the block is disposed.
            void RefreshSorting()
            {
                var view = (ListCollectionView)CollectionViewSource.GetDefaultView(ProjectTiles);

                using (view.DeferRefresh())
                {
                    view.SortDescriptions.Clear();
                    // PrimarySortMember ascending groups the tiles first; the chosen sort then
                    // orders items within each group.
                    view.SortDescriptions.Add(new SortDescription(nameof(IWorkbenchItemViewModelBase.PrimarySortMember), ListSortDirection.Ascending));

                    switch (SelectedSortItem.SortId)
                    {
                        case LastUsedSortingSortId:
                            view.SortDescriptions.Add(new SortDescription(nameof(IProjectViewModel.SortMemberLastChanged), ListSortDirection.Descending));
                            break;
                        case NameSortingSortId:
                            view.SortDescriptions.Add(new SortDescription(nameof(IProjectViewModel.SortMemberName), ListSortDirection.Ascending));
                            break;
                        case CreationSortingSortId:
                            view.SortDescriptions.Add(new SortDescription(nameof(IProjectViewModel.SortMemberCreationDate), ListSortDirection.Ascending));
                            break;
                        // An unknown sort id leaves only the primary grouping.
                        default:
                            break;
                    }
                }
            }

            // Queued on the dispatcher of the calling thread and run after the current work
            // finishes.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(RefreshSorting));
        }

        private void ShowOpenProjectErrorDialog(OpenProjectFailedEventArgs args)
        {
            // A single Close command; the dialog shows the title and message carried by the event.
            var deleteProjectDialog = messageDialogCreator();
            deleteProjectDialog.Title = args.Title;
            deleteProjectDialog.Content = args.Message;
            deleteProjectDialog.Commands.Add(new MessageDialogCommand(deleteProjectDialog.Close, Resources.Close, true));
            deleteProjectDialog.ShowDialogAsync();
        }

        private int GetExistingIndex()
        {
            // Guards against a saved id beyond the list, for example 5 with three entries gives 2.
            return Math.Min(Settings.Default.UserProjectsSortId, SortItems.Count - 1);
        }

        /// <summary>
        /// Pairs a display name with a sort id; ToString returns the name so the item shows as text
        /// wherever it is rendered directly.
        /// </summary>
        public class ProjectSortItem : IComparable, IProjectSortItem
        {
            public ProjectSortItem(string sortName, int id)
            {
                SortName = sortName;
                SortId = id;
            }

            public string SortName { get; set; }

            public int SortId { get; set; }

            /// <summary>
            /// Returns 1 when obj is a ProjectSortItem with the same SortName and -1 in every other
            /// case, so it never returns 0.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is ProjectSortItem && ((ProjectSortItem)obj).SortName == SortName)
                {
                    return 1;
                }

                return -1;
            }

            public override string ToString()
            {
                return SortName;
            }
        }
    }
}
