namespace Selsatia.Sollemex.Core.Ui.Project.Management
{
   using System;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Globalization;
   using System.Linq;
   using System.Windows;
   using System.Windows.Data;
   using System.Windows.Input;
   using System.Windows.Threading;

   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Navigation;
   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.Core.Project;
   using Selsatia.Sollemex.Core.Project.Managment;
   using Selsatia.Sollemex.Core.Project.StartUp;
   using Selsatia.Sollemex.Core.Ui.Interfaces;
   using Selsatia.Sollemex.Resources;
   using Selsatia.Sollemex.Universal;
   using Selsatia.Sollemex.Universal.Collections;
   using Selsatia.Sollemex.Universal.Properties;

   using Microsoft.Practices.Prism.Mvvm;
   using Microsoft.Practices.Prism.Regions;
   using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
   using IObvobexStartUpProject = Selsatia.Sollemex.Core.Project.StartUp.IObvobexStartUpProject;
   using Resources = Selsatia.Sollemex.Resources.Resources;

   /// <summary>
   /// The user projects view model.
   /// </summary>
   public class UserProjectsViewModel : BindableBase, IUserProjectsViewModel, IWeakEventListener
   {
      #region Fields

      /// <summary>
      /// The navigation request performer.
      /// </summary>
      private readonly INavigationRequestPerformer navigationRequestPerformer;

      /// <summary>
      ///     The project management.
      /// </summary>
      private readonly IProjectService projectService;

      /// <summary>
      ///     The project view model factory.
      /// </summary>
      private readonly Func<IProjectModel, IProjectViewModel> projectViewModelFactory;

      /// <summary>
      /// The view controller.
      /// </summary>
      private readonly IViewController viewController;

      /// <summary>
      /// The message dialog creator.
      /// </summary>
      private readonly Func<IDialogBase> messageDialogCreator;

      /// <summary>
      /// The selected sort item.
      /// </summary>
      private ProjectSortItem selectedSortItem;

      /// <summary>
      /// The sort items.
      /// </summary>
      private readonly ObservableCollection<ProjectSortItem> sortItems = new ObservableCollection<ProjectSortItem>();

      /// <summary>
      /// The filter
      /// </summary>
      private string filter = string.Empty;

      #endregion

      #region Constructors and Destructors

      /// <summary>
      ///     Initializes a new instance of the <see cref="UserProjectsViewModel" /> class.
      /// </summary>
      /// <param name="navigationRequestPerformer">
      /// The navigation request performer.
      /// </param>
      /// <param name="viewController">
      /// The view controller.
      /// </param>
      /// <param name="projectService">
      /// The project service.
      /// </param>
      /// <param name="viewModelFactory">
      /// The view model factory.
      /// </param>
      /// <param name="messageDialogCreator">
      /// The message Dialog Creator.
      /// </param>
      public UserProjectsViewModel(
         INavigationRequestPerformer navigationRequestPerformer,
         IViewController viewController,
         IProjectService projectService,
         Func<IProjectModel, IProjectViewModel> viewModelFactory,
         Func<IDialogBase> messageDialogCreator)
      {
         this.viewController = viewController;
         this.navigationRequestPerformer = navigationRequestPerformer;

         // The SortId passed to each item matches its index here, so the saved setting can be used
         // directly as an index into SortItems.
         this.sortItems.Add(new ProjectSortItem(Resources.SortitemLastUsed, 0));
         this.sortItems.Add(new ProjectSortItem(Resources.SortitemAlphabetic, 1));
         this.sortItems.Add(new ProjectSortItem(Resources.SortitemCreationDate, 2));
         // The saved id is clamped to the last item so a stale or larger stored value never
         // indexes past the list; a negative stored value is not guarded and would throw.
         this.selectedSortItem = this.SortItems[Math.Min(Settings.Default.UserProjectsSortId, this.sortItems.Count - 1)];

         // Runs before the service and factory are assigned; the sort itself is queued on the
         // dispatcher, so it executes after CreateProjectViewModels has set Projects.
         this.RefreshProjectSorting();

         this.projectViewModelFactory = viewModelFactory;
         this.projectService = projectService;
         this.messageDialogCreator = messageDialogCreator;

         // Projects stays null until this call, so anything reading Projects or SortedProjects
         // earlier in the constructor would see no collection.
         this.CreateProjectViewModels();
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// The project which shows within a search filter.
      /// </summary>
      public string Filter
      {
         get
         {
            return this.filter;
         }

         set
         {
            this.filter = value;
            // Re-applying the sort descriptions also makes the collection view refresh, which
            // re-runs FilterMethod with the new text.
            this.RefreshProjectSorting();
         }
      }

      /// <summary>
      ///     Gets the help url for the control.
      /// </summary>
      public string HelpChapter
      {
         get
         {
            return "main/Projects/MyProjects.htm#MyProjectsMain";
         }
      }

      /// <summary>
      ///     Gets the import project command.
      /// </summary>
      public ICommand ImportProjectCommand
      {
         get
         {
            return new RelayCommand(param => this.ImportProject());
         }
      }

      /// <summary>
      ///     Gets the projects.
      /// </summary>
      public ObservableCollection<IProjectViewModel> Projects
      {
         get
         {
            return this.Get<ObservableCollection<IProjectViewModel>>();
         }

         private set
         {
            this.Set(value);
         }
      }

      /// <summary>
      ///     Gets or sets the selected project.
      /// </summary>
      public IProjectViewModel SelectedProject
      {
         get
         {
            return this.Get<IProjectViewModel>();
         }

         set
         {
            this.Set(value);
         }
      }

      /// <summary>
      /// Gets ore sets the selected sort item.
      /// </summary>
      public ProjectSortItem SelectedSortItem
      {
         get
         {
            return this.selectedSortItem;
         }

         set
         {
            // Null is not accepted here: SortId is read right after, and the queued sort reads
            // SortName.
            this.selectedSortItem = value;
            this.RefreshProjectSorting();

            // Persisted immediately so the next instance starts with this sort; the constructor
            // reads it back as an index.
            Settings.Default.UserProjectsSortId = this.selectedSortItem.SortId;
            Settings.Default.Save();
         }
      }

      /// <summary>
      /// Gets the sort items.
      /// </summary>
      public ObservableCollection<ProjectSortItem> SortItems
      {
         get
         {
            return this.sortItems;
         }
      }

      /// <summary>
      /// Gets the list collection view of sorted projects.
      /// </summary>
      public ListCollectionView SortedProjects
      {
         get
         {
            // Every read returns the shared default view of Projects and reassigns its filter, so
            // all bindings to this view share one filter and sort state.
            var source = (ListCollectionView)CollectionViewSource.GetDefaultView(this.Projects);
            source.Filter = this.FilterMethod;

            return source;
         }
      }

      #endregion

      #region Public Methods and Operators

      /// <summary>
      ///     The can delete project handler.
      /// </summary>
      /// <returns>
      ///     The <see cref="bool" />.
      /// </returns>
      public bool CanDeleteProjectHandler()
      {
         return this.SelectedProject != null;
      }

      /// <summary>
      ///     Method checks whether command can be executed
      /// </summary>
      /// <returns>
      ///     returns true if execution could be proceeded
      /// </returns>
      public bool CanShowCreateNewProject()
      {
         return true;
      }

      /// <summary>
      ///     The delete project handler.
      /// </summary>
      public void DeleteProjectHandler()
      {
         if (this.SelectedProject != null && this.SelectedProject.Model != null)
         {
            var deleteProjectDialog = this.messageDialogCreator();
            if (deleteProjectDialog != null)
            {
               deleteProjectDialog.Title = Resources.DeleteProjectDialogHeader;
               deleteProjectDialog.Content = string.Format(
                  CultureInfo.CurrentUICulture,
                  Resources.DeleteProjectConfimMessage,
                  this.SelectedProject.Model.EntityName);

               // The handler reads SelectedProject when the button is pressed, not when the dialog
               // was built, so a selection change while the dialog is open changes which project
               // is deleted.
               deleteProjectDialog.Commands.Add(
                  new MessageDialogCommand(
                     me =>
                        {
                           this.projectService.Delete(this.SelectedProject.Model);
                           deleteProjectDialog.Close(me);
                        },
                     Resources.DeleteProjectConfirmationText,
                     true));

               deleteProjectDialog.Commands.Add(
                  new MessageDialogCommand(deleteProjectDialog.Close, Resources.DeleteProjectDeclineText));

               // Not awaited; the method returns while the dialog is still open.
               deleteProjectDialog.ShowDialogAsync();
            }
         }
      }

      /// <summary>
      /// Handles the startup information.
      /// </summary>
      /// <param name="openProject">
      /// The open project.
      /// </param>
      public void HandleStartUpInformation(IObvobexStartUpProject openProject)
      {
         if (openProject != null)
         {
            // Matches on the view model's Id, while the other overload matches on Model.Id.
            var project = this.Projects.FirstOrDefault(pm => pm.Id.Equals(openProject.ProjectId));

            if (project != null)
            {
               project.OpenViewCommand.Execute(null);

               // Navigation only happens when the project was found and opened.
               this.navigationRequestPerformer.PerformNavigation(openProject.NavigationRequests);
            }
         }
      }

      /// <summary>
      /// Handles the startup information.
      /// </summary>
      /// <param name="openProject">
      /// The open project.
      /// </param>
      public void HandleStartUpInformation(IGptStartUpProject openProject)
      {
         if (openProject != null)
         {
            // Assumes every view model has a non-null Model; a null Model throws here.
            var project = this.Projects.FirstOrDefault(projectViewModel => projectViewModel.Model.Id.Equals(openProject.ProjectId));

            if (project != null)
            {
               // The cast throws if OpenViewCommand is not a RelayCommand.
               var relayCommand = ((RelayCommand)project.OpenViewCommand);
               relayCommand.ExecuteExternal();
            }

            // Unlike the other overload, navigation runs even when no matching project was found.
            this.navigationRequestPerformer.PerformNavigation(openProject.NavigationRequests);
         }
      }

      /// <summary>
      /// On navigated to.
      /// </summary>
      /// <param name="navigationContext">
      /// The navigation context.
      /// </param>
      public void OnNavigatedTo(NavigationContext navigationContext)
      {
         this.RefreshProjectSorting();
      }

      /// <summary>
      /// Receives weak events.
      /// </summary>
      /// <param name="managerType">
      /// The manager Type.
      /// </param>
      /// <param name="sender">
      /// The sender.
      /// </param>
      /// <param name="e">
      /// The e.
      /// </param>
      /// <returns>
      /// The <see cref="bool"/>.
      /// </returns>
      public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
      {
         // Any weak event, regardless of manager or sender, triggers a re-sort; returning true
         // tells the manager the event was handled.
         this.RefreshProjectSorting();
         return true;
      }

      /// <summary>
      ///     Method shows create new project
      /// </summary>
      public void ShowCreateNewProject()
      {
         this.viewController.ShowCreateNewProject();
      }

      #endregion

      #region Methods

      /// <summary>
      /// The create project view model.
      /// </summary>
      /// <param name="model">
      /// The model.
      /// </param>
      /// <returns>
      /// The <see cref="IProjectViewModel"/>.
      /// </returns>
      private IProjectViewModel CreateProjectViewModel(IProjectModel model)
      {
         return this.projectViewModelFactory(model);
      }

      /// <summary>
      /// Creates the project view models.
      /// </summary>
      private void CreateProjectViewModels()
      {
         // The synced collection follows the service's project list, so adds and deletes there
         // show up here without a manual reload.
         this.Projects =
            new ObservableSyncedViewModelCollection<IProjectModel, IProjectViewModel>(
               this.projectService.Projects,
               this.CreateProjectViewModel);
      }

      /// <summary>
      /// The filter.
      /// </summary>
      /// <param name="predicateObject">
      /// The predicate Object.
      /// </param>
      /// <returns>
      /// The <see cref="bool"/>.
      /// </returns>
      private bool FilterMethod(object predicateObject)
      {
         if (predicateObject == null)
         {
            return false;
         }

         // An empty or whitespace filter shows every non-null item, including ones that are not
         // project view models.
         if (string.IsNullOrWhiteSpace(this.Filter))
         {
            return true;
         }

         var selectedView = predicateObject as IProjectViewModel;
         if (selectedView == null)
         {
            return false;
         }

         // Case-insensitive substring match, e.g. filter "hall" matches "Main HALL 2"; a null
         // ProjectName throws.
         var searchValue = selectedView.ProjectName.ToUpperInvariant();

         return searchValue.Contains(this.Filter.ToUpperInvariant());
      }

      /// <summary>
      ///     The import project.
      /// </summary>
      private void ImportProject()
      {
         this.viewController.ShowImportProject();
      }

      /// <summary>
      /// Refreshes the project sorting.
      /// </summary>
      private void RefreshProjectSorting()
      {
         System.Action refreshSorting = () =>
         {
            this.SortedProjects.SortDescriptions.Clear();

            // The sort is picked by comparing display names, not SortId, so two resources with
            // equal text would make the later branches unreachable.
            if (this.SelectedSortItem.SortName == Resources.SortitemAlphabetic)
            {
               this.SortedProjects.SortDescriptions.Add(
                  new SortDescription("ProjectName", ListSortDirection.Ascending));
            }
            else if (this.SelectedSortItem.SortName == Resources.SortitemCreationDate)
            {
               this.SortedProjects.SortDescriptions.Add(
                  new SortDescription("CreationDate", ListSortDirection.Ascending));
            }
            else if (this.SelectedSortItem.SortName == Resources.SortitemLastUsed)
            {
               this.SortedProjects.SortDescriptions.Add(
                  new SortDescription("LastUsedTime", ListSortDirection.Descending));
            }
         };

          // Queued on the dispatcher of the calling thread at Render priority, so the sort runs
          // later, not before this method returns, and only if that thread pumps messages.
          Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, refreshSorting);
      }

      #endregion
   }
}
