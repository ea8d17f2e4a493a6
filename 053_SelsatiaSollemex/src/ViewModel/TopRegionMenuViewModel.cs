using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Sollemex.LegacyModule.Contracts;
using Sollemex.LegacyModule.Project.Operations;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.Core.Interfaces.Navigation;

namespace Selsatia.Sollemex.ViewModel
{
    /// <summary>
    /// View model for the top menu. Every command property builds a new RelayCommand on each get,
    /// so bindings hold whatever instance they read first; the command objects keep no state of
    /// their own.
    /// </summary>
    public class TopRegionMenuViewModel : NotificationObject
    {
        #region Fields

        private readonly IViewController viewController;
        private readonly INavigationHistory navigationHistory;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly INewWindowManager newWindowManager;
        private readonly IApplicationResourceFinder applicationResourceFinder;
        private readonly IServiceViewModel service;
        private readonly IProjectImportOperation projectImportOperation;
        private readonly IOpenFileDialog openFileDialog;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TopRegionMenuViewModel"/> class.
        /// </summary>
        /// <param name="viewController">The view controller.</param>
        /// <param name="navigationHistory">The navigation history.</param>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        /// <param name="projectProvider">The current project provider.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="newWindowManager">The new window manager.</param>
        /// <param name="applicationResourceFinder">The resource finder.</param>
        /// <param name="services">The services.</param>
        /// <param name="projectImportOperation">Resusable project import task.</param>
        /// <param name="openFileDialog">Open project file dialog.</param>
        public TopRegionMenuViewModel(IViewController viewController,
            INavigationHistory navigationHistory,
            INavigationRequestPerformer navigationRequestPerformer,
            ICurrentProjectProvider projectProvider,
            IEventAggregator eventAggregator,
            INewWindowManager newWindowManager,
            IApplicationResourceFinder applicationResourceFinder,
            IServiceViewModelCollection services,
            IProjectImportOperation projectImportOperation, 
            IOpenFileDialog openFileDialog)
        {
            this.eventAggregator = eventAggregator;
            this.newWindowManager = newWindowManager;
            this.applicationResourceFinder = applicationResourceFinder;
            this.projectImportOperation = projectImportOperation;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.projectProvider = projectProvider;
            this.viewController = viewController;
            this.navigationHistory = navigationHistory;
            this.openFileDialog = openFileDialog;

            // Only the first service view model is used; with an empty collection this stays null
            // and ExportProject would throw when it reads Projects.
            this.service = services.FirstOrDefault();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the is debug.
        /// </summary>
        /// <value>The is debug.</value>
        public static Visibility IsDebug
        {
            // Always collapsed, so anything bound to this stays hidden in every build.
            get { return Visibility.Collapsed; }
        }

        /// <summary>
        /// Gets the show log files command.
        /// </summary>
        /// <value>The show log files command.</value>
        public ICommand ShowLogFilesCommand
        {
            get
            {
                // Opening the log files needs no open project, so this command has no predicate
                // and is always enabled.
                return new RelayCommand(delegate
                {
                    this.viewController.ShowLogFiles();
                });
            }
        }

        /// <summary>
        /// Gets the open help command.
        /// </summary>
        /// <value>The open help command.</value>
        public ICommand OpenHelpCommand
        {
            // Returns the shared WPF routed Help command, so what it does depends on a command
            // binding higher up the visual tree, not on this view model.
            get { return ApplicationCommands.Help; }
        }

        /// <summary>
        /// Gets the exit GPT command.
        /// </summary>
        /// <value>The exit GPT command.</value>
        public ICommand ExitGptCommand
        {
            get
            {
                return new RelayCommand(delegate
                {
                    this.OnExitGpt();
                });
            }
        }

        /// <summary>
        /// Gets the open remote project view command.
        /// </summary>
        /// <value>The open remote project view command.</value>
        public ICommand OpenRemoteProjectViewCommand
        {
            get
            {
                return new RelayCommand(delegate
                {
                    this.ShowOpenRemoteProject();
                });
            }
        }

        /// <summary>
        /// Gets the aboutbox command.
        /// </summary>
        /// <value>The aboutbox command.</value>
        public ICommand ShowAboutboxCommand
        {
            get
            {
                return new RelayCommand(delegate { this.viewController.ShowAboutBox(); });
            }
        }

        /// <summary>
        /// Gets the show test controls command.
        /// </summary>
        /// <value>The show test controls command.</value>
        public ICommand ShowTestControlsCommand
        {
            get
            {
                return new RelayCommand(
                    delegate { this.viewController.ShowTestControls(); });
            }
        }

        /// <summary>
        /// Gets the open settings view command.
        /// </summary>
        /// <value>The open settings view command.</value>
        public ICommand OpenSettingsViewCommand
        {
            get
            {
                return new RelayCommand(
                    delegate { this.ShowSettings(); });
            }
        }

        /// <summary>
        /// Gets the close project command.
        /// </summary>
        /// <value>The close project command.</value>
        public ICommand CloseProjectCommand
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        // Enablement comes from OnCanSubmitCloseProject, which is true only while
                        // a project is open.
                        this.OnSubmitCloseProject();
                    },
                    //Predicate
                    delegate { return this.OnCanSubmitCloseProject(); });
            }
        }

        /// <summary>
        /// Gets the open users projects view command.
        /// </summary>
        /// <value>The open users projects view command.</value>
        public RelayCommand OpenUsersProjectsViewCommand
        {
            get
            {
                return new RelayCommand(delegate { this.ShowUsersRecentProjectsOverview(); });
            }
        }

        /// <summary>
        /// Gets the open new project view command.
        /// </summary>
        /// <value>The open new project view command.</value>
        public ICommand OpenNewProjectViewCommand
        {
            get
            {
                return new RelayCommand(
                    delegate { this.ShowCreateNewProject(); });
            }
        }

        /// <summary>
        /// Gets the navigate backwards in history command.
        /// </summary>
        /// <value>
        /// The navigate backwards in history command.
        /// </value>
        public ICommand NavigateBackwards
        {
            get
            {
                // CanGoBack is re-read whenever WPF requeries commands, so the button greys out as
                // soon as the history start is reached.
                return new RelayCommand(
                    delegate { this.navigationHistory.GoBack(); },
                    //Precidate
                    delegate { return this.navigationHistory.CanGoBack; });
            }
        }

        /// <summary>
        /// Gets the navigate forward in history command.
        /// </summary>
        /// <value>
        /// The navigate forward in history command.
        /// </value>
        public ICommand NavigateForward
        {
            get
            {
                return new RelayCommand(
                    delegate { this.navigationHistory.GoForward(); },
                    //Precidate
                    delegate { return this.navigationHistory.CanGoForward; });
            }
        }

        /// <summary>
        /// Gets the export current project command.
        /// </summary>
        /// <value>The export current project command.</value>
        public ICommand ExportProjectCommand
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        this.ExportProject();
                    },
                    //Predicate
                    delegate { return this.CanExportProject(); });
            }
        }

        /// <summary>
        /// Gets the import project command.
        /// </summary>
        /// <value>The import project command.</value>
        public ICommand ImportProjectCommand
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        this.ImportProject();
                    },
                    //Predicate
                    delegate { return this.CanImportProject(); });
            }
        }

        /// <summary>
        /// Gets the update logic nodes command.
        /// </summary>
        /// <value>The update logic nodes command.</value>
        public ICommand UpdateLogicNodesCommand
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        this.OnUpdateNodes();
                    },
                    //Predicate
                    delegate { return this.CanUpdateNodes(); });
            }
        }

        /// <summary>
        /// Gets the Command to open in New Window command.
        /// </summary>
        /// <value>The current open project new window command.</value>
        public ICommand OpenInNewWindowCommand
        {
            get
            {
                return new RelayCommand(delegate
                {
                    // The cast yields null both when no project is open and when the open project
                    // is not an IDynamicModel; both cases take the null branch.
                    var currentProject = this.projectProvider.GetCurrentOpenedProject() as IDynamicModel;
                    if (currentProject != null)
                    {
                        // The third argument is the project's "EntityName" member read as a
                        // string; it becomes null if that member is missing or is not a string.
                        this.newWindowManager.OpenNewWindow(currentProject.BaseUri, currentProject.Id, currentProject.GetMember("EntityName") as string);
                    }
                    else
                    {
                        // With no usable project, a new window opens with no project bound to it.
                        this.newWindowManager.OpenNewWindow(null, null, null);
                    }
                });
            }
        }

        /// <summary>
        /// Gets the show device update command.
        /// </summary>
        /// <value>The show device update command.</value>
        public ICommand ShowUpdateDeviceCommand
        {
            get
            {
                return new RelayCommand(
                    delegate { this.ShowUpdateDevice(); });
            }
        }

        /// <summary>
        /// Gets the show software update command.
        /// </summary>
        /// <value>The show software update command.</value>
        public ICommand ShowSoftwareUpdateCommand
        {
            get
            {
                // CanShowSoftwareUpdate always returns false, so this command stays disabled and
                // its empty action never runs.
                return new RelayCommand(
                    delegate { this.ShowSoftwareUpdate(); },
                    //Predicate
                    delegate { return this.CanShowSoftwareUpdate(); });
            }
        }

        /// <summary>
        /// Gets the visibility depending on the company name of the brand.
        /// </summary>
        public Visibility IsVisibileInNobrand
        {
            get
            {
                // The brand is decided by the "CompanyName" resource; if the lookup returned null
                // the next line would throw.
                var companyName = applicationResourceFinder.FindResource("CompanyName");
                // Case-insensitive substring match, so any company name containing "selsatia" in
                // any casing shows the element.
                if (companyName.ToLowerInvariant().Contains("selsatia"))
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called when [exit GPT].
        /// </summary>
        private void OnExitGpt()
        {
            var projectId = this.projectProvider.GetCurrentProjectId();
            // The current project id travels with the shutdown event so that handlers can deal
            // with that project before the application exits.
            this.eventAggregator.GetEvent<GptShutdownRequestEvent>().Publish(new ShutdownEventArgs(projectId));
        }

        /// <summary>
        /// Called when submit close project is called.
        /// </summary>
        private void OnSubmitCloseProject()
        {
            // Navigation happens only when CloseProject reports success, so a refused or cancelled
            // close leaves the current view in place.
            if (this.projectProvider.CloseProject())
                this.navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
        }

        /// <summary>
        /// A new project is created only with no project open. An open project is closed first, and
        /// if that close fails nothing happens at all.
        /// </summary>
        private void ShowCreateNewProject()
        {
            if (!this.projectProvider.IsProjectOpen())
            {
                this.viewController.ShowCreateNewProject();
            }
            else
            {
                if (this.projectProvider.CloseProject())
                {
                    // Navigate to the project list before the create view is shown, so that view
                    // opens over the list and not over the closed project's view.
                    this.navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
                    this.viewController.ShowCreateNewProject();
                }
            }
        }

        private void ExportProject()
        {
            // The current project id is read again for every candidate; Equals on objects also
            // copes with a null id, which then matches nothing non-null.
            var projectViewModel = this.service.Projects.FirstOrDefault(u => Equals(u.Id, this.projectProvider.GetCurrentProjectId()));
            // No matching project view model means the export is skipped without any message.
            if (projectViewModel != null) 
                projectViewModel.ExportCommand.Execute(null);
        }

        private bool CanExportProject()
        {
            return this.projectProvider.IsProjectOpen();
        }

        private void ImportProject()
        {
            // DefaultExt must be set before Filter, since the filter pattern is built from it,
            // e.g. "<ObvobexProjects text>|*.obvobex".
            openFileDialog.DefaultExt = ".obvobex";
            openFileDialog.Filter = string.Format("{0}|*.{1}", Core.Properties.Resource.ObvobexProjects, openFileDialog.DefaultExt);
            // Clear any file name left from an earlier use of this shared dialog.
            openFileDialog.FileName = string.Empty;
            var result = openFileDialog.ShowDialog();

            // ShowDialog returns bool?, so a cancelled or closed dialog (false or null) never
            // starts an import.
            if (result == true)
                this.projectImportOperation.Execute(openFileDialog.FileName);
        }

        /// <summary>
        /// Shows the update device.
        /// </summary>
        private void ShowUpdateDevice()
        {
            viewController.ShowFirmwareUpdate();
        }

        private bool CanImportProject()
        {
            // Import is allowed only with no project open, the opposite of export.
            return !this.projectProvider.IsProjectOpen();
        }

        /// <summary>
        /// Shows the open remote project.
        /// </summary>
        private void ShowOpenRemoteProject()
        {
            // The last argument is false here, unlike the "UserProjects" navigations, which pass
            // true.
            this.navigationRequestPerformer.PerformNavigation("OpenRemoteProject",
                "MiddleRegion", null, false);
        }

        private void ShowSettings()
        {
            this.viewController.ShowSettings();
        }

        /// <summary>
        /// Shows the users recent projects overview.
        /// </summary>
        private void ShowUsersRecentProjectsOverview()
        {
            // Even with no project open, navigation still depends on what CloseProject returns in
            // that case.
            if (projectProvider.CloseProject())
            {
                this.navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
            }
        }

        /// <summary>
        /// Determines whether the current project can be closed.
        /// </summary>
        /// <returns>True if a project is open. Otherwise false.</returns>
        private bool OnCanSubmitCloseProject()
        {
            return this.projectProvider.IsProjectOpen();
        }

        /// <summary>
        /// Determines whether the software update can be shown.
        /// </summary>
        /// <returns>Always false.</returns>
        private bool CanShowSoftwareUpdate()
        {
            return false;
        }

        /// <summary>
        /// Show software update.
        /// </summary>
        private void ShowSoftwareUpdate()
        {
        }

        /// <summary>
        /// Called when update nodes.
        /// </summary>
        private void OnUpdateNodes()
        {
            // The event has no payload; subscribers work on whichever project is currently open.
            this.eventAggregator.GetEvent<UpdateLogicNodesEvent>().Publish(null);
        }

        /// <summary>
        /// Called when we can update logic nodes.
        /// </summary>
        private bool CanUpdateNodes()
        {
            return this.projectProvider.IsProjectOpen();
        }
        #endregion
    }
}
