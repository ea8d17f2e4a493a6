/*
 * Backs the top menu of the main window with bound commands for the project lifecycle (create,
 * close, import, export, open remote, open in a new window), tool views (settings, log files,
 * firmware update, commissioning, about) and shutdown. Most commands forward to the view
 * controller, the navigation request performer or the event aggregator. Enable checks come from
 * the current project provider: close, export, commissioning and node refresh need an open
 * project, while import needs none. Each path that leaves a project closes it first and returns
 * the middle region to the user projects view only when closing succeeds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Mvvm;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ViewModel
{
    public partial class TopRegionMenuViewModel : BindableBase
    {
        private readonly IViewController viewController;
        private readonly INavigationHistory navigationHistory;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly INewWindowManager newWindowManager;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IShellService shellService;
        private readonly IProjectExportOperation projectExportOperation;

        /// <summary>
        /// Stores the injected services; commandService is not kept as a field and is only passed
        /// to AddApplicationsCommand during construction.
        /// </summary>
        public TopRegionMenuViewModel(IViewController viewController, INavigationHistory navigationHistory, INavigationRequestPerformer navigationRequestPerformer, ICurrentProjectProvider projectProvider, IEventAggregator eventAggregator, INewWindowManager newWindowManager, IApplicationCommandService commandService, ICurrentProjectProvider currentProjectProvider, IShellService shellService, IProjectExportOperation projectExportOperation)
        {
            this.eventAggregator = eventAggregator;
            this.newWindowManager = newWindowManager;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.projectProvider = projectProvider;
            this.viewController = viewController;
            this.navigationHistory = navigationHistory;
            this.currentProjectProvider = currentProjectProvider;
            this.shellService = shellService;
            this.projectExportOperation = projectExportOperation;
            AddApplicationsCommand(commandService);
            this.shellService = shellService;
        }

        public static Visibility IsDebug
        {
            // Always Collapsed, with no build-dependent branch, so any element bound to it stays
            // hidden.
            get { return Visibility.Collapsed; }
        }

        #region Commands

        /// <summary>
        /// Gets the command for open the "Menu" submenu.
        /// </summary>
        public ICommand OpenMenu
        {
            // Each read builds a new RelayCommand, as in most command properties here, so a bound
            // control keeps whichever instance it read.
            get { return new RelayCommand(param => DoOpenMenu()); }
        }

        /// <summary>
        /// Open state of the menu submenu, flipped by DoOpenMenu each time OpenMenu runs.
        /// </summary>
        public bool IsSubmenuOpen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand ShowLogFilesCommand
        {
            get { return new RelayCommand(param => viewController.ShowLogFiles()); }
        }

        public ICommand OpenHelpCommand
        {
            // Returns the built-in WPF Help routed command rather than a RelayCommand, so its
            // effect depends on a command binding for ApplicationCommands.Help along the element
            // tree.
            get { return ApplicationCommands.Help; }
        }

        public ICommand ExitGptCommand
        {
            get { return new RelayCommand(param => OnExitGpt()); }
        }

        public ICommand OpenRemoteProjectViewCommand
        {
            get { return new RelayCommand(param => ShowOpenRemoteProject()); }
        }

        public ICommand ShowAboutboxCommand
        {
            get { return new RelayCommand(param => viewController.ShowAboutBox()); }
        }

        public ICommand ShowTestControlsCommand
        {
            get { return new RelayCommand(param => viewController.ShowTestControls()); }
        }

        /// <summary>
        /// Gets the command for open the "Settings" view.
        /// </summary>
        public ICommand OpenSettingsViewCommand
        {
            get { return new RelayCommand(param => ShowSettings()); }
        }

        public ICommand CloseProjectCommand
        {
            // Enabled only while a project is open; running it tries to close the project and
            // navigates to the user projects list only if CloseProject returns true.
            get { return new RelayCommand(param => OnSubmitCloseProject(), param => OnCanSubmitCloseProject()); }
        }

        public RelayCommand OpenUsersProjectsViewCommand
        {
            get { return new RelayCommand(param => ShowUsersRecentProjectsOverview()); }
        }

        /// <summary>
        /// Gets the command for export a project.
        /// </summary>
        public ICommand ExportProjectCommand
        {
            // Enabled only with an open project, the opposite of ImportProjectCommand, which is
            // enabled only when none is open.
            get { return new RelayCommand(param => ExportProject(), param => CanExportProject()); }
        }

        public ICommand OpenCommissioningCommand
        {
            get
            {
                return new RelayCommand(
                    param => OpenCommissioning(),
                    param => CanOpenCommissioningCommand());
            }
        }

        /// <summary>
        /// Gets the command for import a project.
        /// </summary>
        public ICommand ImportProjectCommand
        {
            get { return new RelayCommand(param => ImportProject(), param => CanImportProject()); }
        }

        /// <summary>
        /// Gets the command for updating the nodes of the logikmodule.
        /// </summary>
        public ICommand UpdateLogicNodesCommand
        {
            // Enabled only with an open project; the refresh itself is left to subscribers of the
            // published event.
            get { return new RelayCommand(_ => OnUpdateNodes(), _ => CanUpdateNodes()); }
        }

        public RelayCommand OpenInNewWindowCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    // With an open project the new window gets the configured service address plus
                    // the project id and name; without one, all three arguments are null.
                    var openedProject = projectProvider.GetCurrentOpenedProject();
                    if (openedProject != null)
                    {
                        // UriKind.Absolute makes the Uri constructor throw UriFormatException when
                        // the configured ServiceUri is relative or malformed, so a bad setting
                        // fails before any window opens.
                        var uri = new Uri(new SettingsModel().ServiceUri, UriKind.Absolute);
                        newWindowManager.OpenNewWindow(uri, openedProject.Id, openedProject.EntityName);
                    }
                    else
                    {
                        this.newWindowManager.OpenNewWindow(null, null, null);
                    }
                });
            }
        }

        /// <summary>
        /// Gets the command for update firmware.
        /// </summary>
        public ICommand ShowUpdateDeviceCommand
        {
            get { return new RelayCommand(param => ShowUpdateDevice()); }
        }

        /// <summary>
        /// Gets the command for update software.
        /// </summary>
        public ICommand ShowSoftwareUpdateCommand
        {
            get { return new RelayCommand(param => ShowSoftwareUpdate(), param => CanShowSoftwareUpdate(), false); }
        }

        /// <summary>
        /// Gets the command for creating a new project.
        /// </summary>
        public ICommand NewProjectCommand
        {
            get { return new RelayCommand(param => ShowCreateNewProject(), param => CanCreateNewProject(), false); }
        }

        #endregion

        #region Can methods of CanExecute

        public bool CanCreateNewProject()
        {
            // Always true, so NewProjectCommand is enabled in every state; ShowCreateNewProject
            // handles an already open project itself.
            return true;
        }

        #endregion

        #region Public methods

        public void ShowCreateNewProject()
        {
            // Without an open project the create dialog opens at once. With one, the project is
            // closed first; if CloseProject returns false nothing else happens, otherwise the
            // middle region goes back to the user projects list before the dialog is shown.
            if (!currentProjectProvider.IsProjectOpen())
            {
                viewController.ShowCreateNewProject();
                return;
            }
            if (currentProjectProvider.CloseProject())
            {
                navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
                viewController.ShowCreateNewProject();
            }
        }

        public bool CanShowRecentProjectsOverView()
        {
            return shellService.AreNavigationCommandsEnabled;
        }

        #endregion

        #region  Methods for commands

        private ICommand NavigateTo(int level)
        {
            return new RelayCommand(ignored => navigationHistory.GotoStep(level), ignored => navigationHistory.CanGotoStep(level));
        }

        private void OnExitGpt()
        {
            // The shutdown request carries the current project id read at the moment of the
            // request; this view model only publishes and shuts nothing down itself.
            eventAggregator.GetEvent<GptShutdownRequestEvent>().Publish(new ShutdownEventArgs(this.projectProvider.GetCurrentProjectId()));
        }

        private void OnSubmitCloseProject()
        {
            if (projectProvider.CloseProject())
            {
                navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
            }
        }

        private async Task ExportProject()
        {
            // The cursor object is disposed only after the awaited export completes, because the
            // using block is left after the await.
            using (MouseCursor.Create(cursor: null))
            {
                await this.projectExportOperation.Execute(this.projectProvider.GetCurrentOpenedProject());
            }
        }

        private bool CanOpenCommissioningCommand()
        {
            return this.projectProvider.IsProjectOpen();
        }

        private void OpenCommissioning()
        {
            // Calls ShowCommissioningPopup before OpenCommissioningPopup; keep this order when
            // changing either call.
            this.viewController.ShowCommissioningPopup();
            this.viewController.OpenCommissioningPopup();
        }

        private bool CanExportProject()
        {
            return this.projectProvider.IsProjectOpen();
        }

        private void ImportProject()
        {
            viewController.ShowImportProject();
        }

        private void DoOpenMenu()
        {
            // Flips the flag, so one invocation opens the submenu and the next closes it.
            IsSubmenuOpen = !IsSubmenuOpen;
        }

        private void ShowUpdateDevice()
        {
            viewController.ShowFirmwareUpdate();
        }

        private bool CanImportProject()
        {
            return !projectProvider.IsProjectOpen();
        }

        private void ShowOpenRemoteProject()
        {
            // Unlike the close paths, this navigation does not close the current project first.
            navigationRequestPerformer.PerformNavigation("OpenRemoteProject", "MiddleRegion", null);
        }

        private void ShowSettings()
        {
            viewController.ShowSettings();
        }
       
        private void ShowUsersRecentProjectsOverview()
        {
            // Finds the main menu by element name among the main window's visual children and
            // focuses it; a missing menu is ignored.
            var menu = Application.Current.MainWindow.GetVisualChildren<SelsatiaMenu>()
                .FirstOrDefault(m => m.Name == "menuGPTMainMenu");
            if (menu != null)
            {
                menu.Focus();
            }

            // The close-and-navigate step is passed to Dispatch.Action at Background priority, a
            // WPF level below input and rendering, instead of running inline.
            Dispatch.Action(NavigateToProjectOverview, System.Windows.Threading.DispatcherPriority.Background);
        }

        private void NavigateToProjectOverview()
        {
            // Same rule as OnSubmitCloseProject: navigation happens only when CloseProject reports
            // success.
            if (projectProvider.CloseProject())
            {
                navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
            }
        }

        private bool OnCanSubmitCloseProject()
        {
            return projectProvider.IsProjectOpen();
        }

        private bool CanShowSoftwareUpdate()
        {
            return false;
        }

        private void ShowSoftwareUpdate()
        {
        }

        /// <summary>
        /// just publishes and event so that some subscribing viewmodel can decide what to do / refresh 
        /// </summary>
        private void OnUpdateNodes()
        {
            eventAggregator.GetEvent<UpdateLogicNodesEvent>().Publish(null);
        }

        private bool CanUpdateNodes()
        {
            return projectProvider.IsProjectOpen();
        }

        #endregion
    }
}
