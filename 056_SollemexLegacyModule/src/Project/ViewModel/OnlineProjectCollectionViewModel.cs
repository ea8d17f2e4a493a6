/*
 * View model for the list of the user's projects from the first service in the injected
 * collection. It shows them through a WPF ListCollectionView that is filtered by a
 * case-insensitive name search and sorted by the sort choice the user picked. That choice is saved
 * in application settings and restored on the next start. Commands open the create-project view,
 * delete a project through the service, and import a project file picked in a file dialog.
 * HandleStartUpInformation opens any project handed over at application start.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using log4net;
using Microsoft.Practices.Prism;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Models.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Properties;
using Selsatia.Sollemex.Universal.FileDialog;
using Sollemex.LegacyModule.Project.Operations;
using Selsatia.Sollemex.Core.Import;
using Sollemex.LegacyModule.Contracts.Project;
using Sollemex.LegacyModule.Contracts;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Microsoft.Practices.Prism.Mvvm;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Core.Properties;
using Sollemex.LegacyModule.Common.ViewModel;
using Resources = Sollemex.LegacyModule.Contracts.Properties.Resources;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class OnlineProjectCollectionViewModel : BindableBase, IOnlineProjectCollectionViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OnlineProjectCollectionViewModel));
        private readonly ObservableCollection<ProjectSortItem> sortItems = new ObservableCollection<ProjectSortItem>();
        private readonly IViewController viewController;
        private readonly IGptStartUpProject startUpProject;
        private readonly IGptProjectInvitation invitation;
        private readonly IServiceViewModel service;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IProjectImportOperation projectImportOperation;
        private readonly IOpenFileDialog openFileDialog;
        private RelayCommand openNewProjectViewCommand;
        private RelayCommand deleteCommand;
        private string filter = string.Empty;
        private ProjectSortItem selectedSortItem;
        private ListCollectionView sortedProjects;
        /// <summary>
        /// Reads the startup project and the invitation from StartUpValuesBuffer once, here, so
        /// later changes to that buffer do not reach this instance.
        /// </summary>
        public OnlineProjectCollectionViewModel(INavigationRequestPerformer navigationRequestPerformer, IServiceViewModelCollection services, IViewController viewController, IProjectImportOperation projectImportOperation, IOpenFileDialog openFileDialog)
        {
            // Uses only the first service; First throws if the collection is empty, so at least
            // one service must be registered.
            this.service = services.First();
            this.viewController = viewController;
            this.projectImportOperation = projectImportOperation;
            this.navigationRequestPerformer = navigationRequestPerformer;

            this.sortItems.Add(new ProjectSortItem(Resources.SortitemAlphabetic, 0));
            this.sortItems.Add(new ProjectSortItem(Resources.SortitemCreationDate, 1));

            // Clamps the saved sort id to the last valid index, so a stale stored value cannot
            // index past the list. For example, a stored 5 with two items picks index Math.Min(5,
            // 1) = 1.
            this.selectedSortItem = this.SortItems[Math.Min(Settings.Default.UserProjectsSortId, this.sortItems.Count - 1)];

            this.openFileDialog = openFileDialog;

            this.invitation = StartUpValuesBuffer.GptProjectInvitation;
            this.startUpProject = StartUpValuesBuffer.OpenProject;
        }

        public string HelpChapter
        {
            get { return "main/Projects/MyProjects.htm#MyProjectsMain"; }
        }

        public ICommand RemoveFromListCommand { get; private set; }

        public ObservableCollection<ProjectSortItem> SortItems
        {
            get { return this.sortItems; }
        }

        public ICommand OpenNewProjectViewCommand
        {
            get
            {
                // Created once and reused, so every binding to this property gets the same command
                // instance.
                if (this.openNewProjectViewCommand == null)
                {
                    this.openNewProjectViewCommand = new RelayCommand((param) => this.OpenNewProjectView());
                }
                return this.openNewProjectViewCommand;
            }
        }

        public ICommand DeleteProjectCommand
        {
            get
            {
                if (this.deleteCommand == null)
                {
                    // The parameter must be an IProjectViewModel, because the cast throws
                    // otherwise. CanDeleteProject always returns true, so the command is always
                    // enabled.
                    this.deleteCommand = new RelayCommand(param => this.DeleteProject((IProjectViewModel)param), param => this.CanDeleteProject());
                }
                return this.deleteCommand;
            }
        }

        public ICommand ImportProjectCommand
        {
            // Unlike the other commands, this one is a new instance on every read.
            get { return new RelayCommand(param => this.ImportProject()); }
        }

        public ProjectSortItem SelectedSortItem
        {
            get
            {
                return this.selectedSortItem;
            }
            // Sorts at once and again through the dispatcher at Render priority. It then saves the
            // chosen id so the constructor can restore it on the next start.
            set
            {
                this.selectedSortItem = value;
                this.SortProjects();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new Action(this.SortProjects));
                Settings.Default.UserProjectsSortId = this.selectedSortItem.SortId;
                Settings.Default.Save();
            }
        }

        public string Filter
        {
            get
            {
                return this.filter;
            }
            set
            {
                // Re-sorting also reads SortedProjects, which sets its Filter again. Assigning
                // Filter on a WPF collection view refreshes it, and that is how a new search text
                // takes effect.
                this.filter = value;

                if (this.SelectedSortItem != null && this.Projects != null)
                {
                    this.SortProjects();
                }
            }
        }

        public IDynamicViewModelCollection<IProjectViewModel> Projects
        {
            // Any exception from the service is logged and turned into null. SortedProjects then
            // falls back to an empty view instead of failing the binding.
            get
            {
                try
                {
                    return this.service.Projects;
                }
                catch (Exception ex)
                {
                    Log.Error(this, ex);
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a new view only when there is none yet or the item count has changed. Otherwise
        /// it keeps the same view, so its sort and group settings stay.
        /// </summary>
        public ListCollectionView SortedProjects
        {
            get
            {
                if (this.Projects == null)
                {
                    this.sortedProjects = new ListCollectionView(new List<object>());
                }
                else if (this.sortedProjects == null || this.sortedProjects.Count != this.Projects.Count)
                {
                    // GetDefaultView returns the shared default view of the collection, so the
                    // sort, filter and grouping set here also apply to any other binding that uses
                    // that default view.
                    this.sortedProjects = (ListCollectionView)CollectionViewSource.GetDefaultView(this.Projects);

                    this.sortedProjects.GroupDescriptions.Clear();
                    this.sortedProjects.GroupDescriptions.Add(new PropertyGroupDescription("Default"));
                }

                // Set on every read, and each assignment makes the view refresh against the
                // current Filter text.
                this.sortedProjects.Filter = this.FilterMethod;
                return this.sortedProjects;
            }
        }

        /// <summary>
        /// Opens the startup project first and performs its navigation requests. Then it opens the
        /// invitation project, if there is one.
        /// </summary>
        public void HandleStartUpInformation()
        {
            if (this.startUpProject != null)
            {
                this.HandleGptStartUpProjectInformation(this.startUpProject);
            }

            this.HanldeGptInvitationInformation(this.invitation);
        }

        private void HandleGptStartUpProjectInformation(IGptStartUpProject gptStartUpProject)
        {
            if (gptStartUpProject != null)
            {
                this.GetAndOpenProject(gptStartUpProject);

                this.navigationRequestPerformer.PerformNavigation(gptStartUpProject.NavigationRequests);
            }
        }

        private void HanldeGptInvitationInformation(IGptStartUpProject projectInvitation)
        {
            if (projectInvitation != null)
            {
                this.GetAndOpenProject(projectInvitation);
            }
        }

        /// <summary>
        /// Looks the project up by its id. A null result is skipped quietly, so a startup id that
        /// matches no project opens nothing.
        /// </summary>
        private void GetAndOpenProject(IGptStartUpProject gptStartUpProject)
        {
            IProjectViewModel project = this.service.Projects[gptStartUpProject.ProjectId];

            if (project != null)
            {
                project.OpenViewCommand.Execute(null);
            }
        }

        private void OpenNewProjectView()
        {
            this.viewController.ShowCreateNewProject();
        }

        /// <summary>
        /// Clears the old sort first, so only one sort description is ever active. It picks the
        /// sort property by comparing the chosen item's display name with the resource strings. A
        /// name that matches none of them leaves the view unsorted.
        /// </summary>
        private void SortProjects()
        {
            this.SortedProjects.SortDescriptions.Clear();

            if (this.SelectedSortItem.SortName == (string)Resources.SortitemAlphabetic)
            {
                this.SortedProjects.SortDescriptions.Add(new SortDescription("ProjectName", ListSortDirection.Ascending));
            }
            else if (this.SelectedSortItem.SortName == (string)Resources.SortitemCreationDate)
            {
                this.SortedProjects.SortDescriptions.Add(new SortDescription("CreationDate", ListSortDirection.Ascending));
            }
            else if (this.SelectedSortItem.SortName == (string)Resources.SortitemLastUsed)
            {
                this.SortedProjects.SortDescriptions.Add(new SortDescription("LastUsedTime", ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// Null items and items that are not IProjectViewModel are hidden, and a blank search text
        /// shows every project. Otherwise the match is a case-insensitive substring test: for
        /// example, the search "pump" becomes "PUMP" and matches the name "Main Pump A".
        /// </summary>
        private bool FilterMethod(object predicateObject)
        {
            if (predicateObject == null)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(this.Filter))
            {
                return true;
            }

            IProjectViewModel projectViewModel = predicateObject as IProjectViewModel;
            if (projectViewModel != null)
            {
                string projectName = projectViewModel.ProjectName.ToUpperInvariant();
                return projectName.Contains(this.Filter.ToUpperInvariant());
            }

            return false;
        }

        private void DeleteProject(IProjectViewModel project)
        {
            this.service.DeleteProjectCommand.Execute(project);
        }

        private bool CanDeleteProject()
        {
            return true;
        }

        /// <summary>
        /// The method is async void, so the command returns as soon as the dialog is handled. The
        /// import runs on without the caller awaiting it.
        /// </summary>
        private async void ImportProject()
        {
            this.openFileDialog.DefaultExt = ".obvobex";
            // Builds a filter such as "<label>|*.obvobex": the dialog's DefaultExt drops the
            // leading dot.
            this.openFileDialog.Filter = string.Format("{0}|*.{1}", Resource.ObvobexProjects, this.openFileDialog.DefaultExt);
            // Clears the name left from an earlier run, so the dialog does not suggest the last
            // file again.
            this.openFileDialog.FileName = string.Empty;
            
            // ShowDialog returns a nullable bool, so cancelling (false) or no result (null) skips
            // the import.
            if (this.openFileDialog.ShowDialog() == true)
            {
                await this.projectImportOperation.Execute(this.openFileDialog.FileName);
            }
        }
    }
}
