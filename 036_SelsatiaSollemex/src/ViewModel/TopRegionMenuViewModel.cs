/*
 * Backs the top menu. The constructor builds most menu entries as RelayCommands whose execute
 * delegates forward to the lazily resolved view controller, the navigation performer, the current
 * project provider, the new window manager or the event aggregator. Where a can-execute delegate
 * is given, it mostly asks whether a project is open. The constructor also binds the global New,
 * BrowseBack and BrowseForward commands through the application command service. Whenever the
 * provider agrees to close a project, navigation to the user projects view in the middle region
 * follows. The export commands store a task that GetAwaiter exposes so callers can await them.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;

namespace Selsatia.Sollemex.ViewModel
{
    /// <summary>
    /// Viewmodel for the top menu
    /// </summary>
    public partial class TopRegionMenuViewModel : NotifyBindableBase
    {
        /// <summary>
        /// The view controller is reached through Value only inside command handlers, so
        /// constructing this view model does not create it.
        /// </summary>
        private readonly Lazy<IViewController> viewController;
        private readonly INavigationHistory navigationHistory;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IEventAggregator eventAggregator;
        private readonly INewWindowManager newWindowManager;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IShellService shellService;
        private readonly IProjectExportViewModel projectExportViewModel;
        /// <summary>
        /// Holds the task of the last export. It stays null until an export command has run, so
        /// GetAwaiter requires an earlier export.
        /// </summary>
        private Task awaiter;
        private readonly ISettingsModel settings;

        public TopRegionMenuViewModel(Lazy<IViewController> viewController, 
            INavigationHistory navigationHistory, 
            INavigationRequestPerformer navigationRequestPerformer, 
            IEventAggregator eventAggregator,
            INewWindowManager newWindowManager,
            IApplicationCommandService commandService, 
            ICurrentProjectProvider currentProjectProvider, 
            IShellService shellService, 
            IProjectExportViewModel projectExportViewModel,
            ISettingsModel settingsModel)
        {
            settings = settingsModel;
            this.eventAggregator = eventAggregator;
            this.newWindowManager = newWindowManager;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.viewController = viewController;
            this.navigationHistory = navigationHistory;
            this.currentProjectProvider = currentProjectProvider;
            this.shellService = shellService;
            this.projectExportViewModel = projectExportViewModel;

            // Commands given only an execute delegate have no enabling condition here. Where a
            // second delegate is present, it decides whether the command can run.
            ExitGptCommand = new RelayCommand(param => OnExitGpt());
            OpenMenu = new RelayCommand(param => DoOpenMenu());
            ShowLogFilesCommand = new RelayCommand(param => this.viewController.Value.ShowLogFiles());
            OpenRemoteProjectViewCommand = new RelayCommand(param => this.ShowOpenRemoteProject());
            ShowAboutboxCommand = new RelayCommand(param => this.viewController.Value.ShowAboutBox());
            ShowTestControlsCommand = new RelayCommand(param => this.viewController.Value.ShowTestControls());
            ShowFeatureToggleCommand = new RelayCommand(param => this.viewController.Value.ShowFeatureToggle());
            ShowEditConfigurationTimeEstimateCommand = new RelayCommand(param => this.viewController.Value.ShowEditConfigurationTimeEstimate());
            OpenSettingsViewCommand = new RelayCommand(param => this.ShowSettings());
            // Close, export and commissioning need an open project, while import below needs no
            // project to be open.
            CloseProjectCommand = new RelayCommand(param => OnSubmitCloseProject(), param => OnCanSubmitCloseProject());
            OpenUsersProjectsViewCommand = new RelayCommand(param => ShowUsersRecentProjectsOverview());
            ExportWithPasswordsCommand = new RelayCommand(param => ExportProjectWithPasswords(), param => CanExportProject());
           
            ExportWithoutPasswordsCommand = new RelayCommand(param => ExportProjectWithoutPasswords(), param => CanExportProject());
            OpenCommissioningCommand = new RelayCommand(param => this.viewController.Value.OpenCommissioningPopup(), param => CanOpenCommissioningCommand());
            // ConfigureAwait(true) resumes the async handler on the captured synchronization
            // context.
            ImportProjectCommand = new RelayCommand(async param => await this.viewController.Value.ShowImportProject().ConfigureAwait(true), param => CanImportProject());
            OpenInNewWindowCommand = this.CreateOpenInNewWindowCommand();
            ShowUpdateDeviceCommand = new RelayCommand(param => ShowUpdateDevice());
            ShowSoftwareUpdateCommand = new RelayCommand(param => ShowSoftwareUpdate(), param => CanShowSoftwareUpdate());
            NewProjectCommand = new RelayCommand(param => ShowCreateNewProject(), param => CanCreateNewProject());
            // This only makes the list visible; nothing in this class collapses it again after the
            // constructor.
            ShowFeatureToggleList = new RelayCommand(ignored => FeatureToggleListVisibility = Visibility.Visible);

            this.AddApplicationsCommand(commandService);

            // The feature toggle list starts hidden until ShowFeatureToggleList runs.
            this.FeatureToggleListVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Always Collapsed, whatever the build configuration.
        /// </summary>
        public static Visibility IsDebug
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Flipped by the OpenMenu command through DoOpenMenu.
        /// </summary>
        public bool IsSubmenuOpen
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public Visibility FeatureToggleListVisibility
        {
            get => this.Get<Visibility>();
            set => this.Set(value);
        }

        public ICommand OpenMenu { get; }

        /// <summary>
        /// Returns the shared WPF routed Help command, so whichever command binding handles
        /// ApplicationCommands.Help decides what opens.
        /// </summary>
        public ICommand OpenHelpCommand
        {
            get { return ApplicationCommands.Help; }
        }

        public ICommand ShowLogFilesCommand
        {
            get;
        }
        public ICommand ExitGptCommand
        {
            get;
        }

        public ICommand OpenRemoteProjectViewCommand
        {
            get;
        }

        public ICommand ShowAboutboxCommand
        {
            get;
        }

        public ICommand ShowTestControlsCommand
        {
            get;
        }

        public ICommand ShowFeatureToggleCommand
        {
            get;
        }

        public RelayCommand ShowEditConfigurationTimeEstimateCommand { get; } 
        public ICommand OpenSettingsViewCommand
        {
            get;
        }

        public ICommand CloseProjectCommand
        {
            get;
        }

        public ICommand OpenUsersProjectsViewCommand
        {
            get;
        }

        public ICommand ExportWithPasswordsCommand
        {
            get;
        }

        public ICommand ExportWithoutPasswordsCommand
        {
            get;
        }

        public ICommand OpenCommissioningCommand
        {
            get;
        }

        public ICommand ImportProjectCommand
        {
            get;
        }

        public ICommand OpenInNewWindowCommand
        {
            get;
        }

        public ICommand ShowUpdateDeviceCommand
        {
            get;
        }

        public ICommand ShowSoftwareUpdateCommand
        {
            get;
        }

        public ICommand NewProjectCommand
        {
            get;
        }

        public ICommand ShowFeatureToggleList
        {
            get;
        }

        /// <summary>
        /// Always true, so the New command and its global binding are always enabled.
        /// </summary>
        public bool CanCreateNewProject()
        {
            return true;
        }

        /// <summary>
        /// With a project open, the project type selection is shown only after CloseProject returns
        /// true and the middle region has been sent to user projects. If closing returns false,
        /// nothing happens. Without an open project, the selection opens directly.
        /// </summary>
        public void ShowCreateNewProject()
        {
            if (currentProjectProvider.IsProjectOpen())
            {
                if (currentProjectProvider.CloseProject())
                {
                    navigationRequestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion", null, true);
                    viewController.Value.ShowSelectProjectType();
                }
            }
            else
            {
                viewController.Value.ShowSelectProjectType();
            }
        }

        /// <summary>
        /// Follows the shell's flag that enables navigation commands.
        /// </summary>
        public bool CanShowRecentProjectsOverView()
        {
            return shellService.AreNavigationCommandsEnabled;
        }

        /// <summary>
        /// Makes the view model awaitable for the outcome of the last export.
        /// </summary>
        public TaskAwaiter GetAwaiter() => awaiter.GetAwaiter();

        private ICommand NavigateTo(int level)
        {
            return new RelayCommand(ignored => navigationHistory.GotoStep(level),
                ignored => navigationHistory.CanGotoStep(level));
        }

        /// <summary>
        /// Publishes a shutdown request; subscribers of GptShutdownRequestEvent carry it out.
        /// </summary>
        private void OnExitGpt()
        {
            eventAggregator.GetEvent<GptShutdownRequestEvent>().Publish(new Universal.Infrastructure.ShutdownEventArgs());
        }

        /// <summary>
        /// Navigation back to user projects happens only when CloseProject returns true.
        /// </summary>
        private void OnSubmitCloseProject()
        {
            if (currentProjectProvider.CloseProject())
            {
                navigationRequestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion", null, true);
            }
        }

        /// <summary>
        /// The export call runs synchronously here, so a completed task is stored and awaiting the
        /// view model returns at once.
        /// </summary>
        private void ExportProjectWithPasswords()
        {
            using (MouseCursor.Create())
            { 
                projectExportViewModel.Execute(currentProjectProvider.GetCurrentOpenedProject());
                awaiter = Task.FromResult(0);
            }
        }

        /// <summary>
        /// The cursor scope ends as soon as the task is returned, not when the export finishes.
        /// Callers see completion by awaiting the view model.
        /// </summary>
        private void ExportProjectWithoutPasswords()
        {
            using (MouseCursor.Create())
            {
                awaiter = projectExportViewModel.ExecuteAndRemovePasswordsAsync(currentProjectProvider.GetCurrentOpenedProject());
            }
        }

        private bool CanOpenCommissioningCommand()
        {
            return currentProjectProvider.IsProjectOpen();
        }

        private bool CanExportProject()
        {
            return currentProjectProvider.IsProjectOpen();
        }

        private void DoOpenMenu()
        {
            IsSubmenuOpen = !IsSubmenuOpen;
        }

        /// <summary>
        /// Opens the firmware update with null for both arguments.
        /// </summary>
        private void ShowUpdateDevice()
        {
            viewController.Value.ShowFirmwareUpdate(null, null);
        }

        /// <summary>
        /// The reverse of the other project checks: import is allowed only while no project is
        /// open.
        /// </summary>
        private bool CanImportProject()
        {
            return !currentProjectProvider.IsProjectOpen();
        }

        /// <summary>
        /// Sends the middle region to the remote project view; unlike the close paths, no project
        /// is closed first.
        /// </summary>
        private void ShowOpenRemoteProject()
        {
            navigationRequestPerformer.PerformNavigation(ViewNames.OpenRemoteProject, "MiddleRegion", null, false);
        }

        private void ShowSettings()
        {
            viewController.Value.ShowSettings();
        }

        private void ShowUsersRecentProjectsOverview()
        {
            // Hands the navigation to the Dispatch helper with Background priority instead of
            // running it inline.
            Dispatch.Action(NavigateToProjectOverview, DispatcherPriority.Background, true);
        }

        /// <summary>
        /// Focus goes to the main menu whatever the close result. If no SelsatiaMenu named
        /// menuGPTMainMenu is found among the main window's visual children, the null-conditional
        /// skips the Focus call.
        /// </summary>
        private void NavigateToProjectOverview()
        {
            // CloseProject is called without first checking that a project is open; navigation
            // follows only when it returns true.
            if (currentProjectProvider.CloseProject())
            {
                navigationRequestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion", null, true);
            }
            // Set focus to the main menue
            Application.Current.MainWindow
                .GetVisualChildren<CustomControls.SelsatiaMenu>()
                .FirstOrDefault(m => m.Name == "menuGPTMainMenu")?
                .Focus();
        }

        private bool OnCanSubmitCloseProject()
        {
            return currentProjectProvider.IsProjectOpen();
        }

        /// <summary>
        /// Returns false, so the software update command stays disabled.
        /// </summary>
        private bool CanShowSoftwareUpdate() => false;

        private void ShowSoftwareUpdate()
        {
        }

        /// <summary>
        /// With an open project, the new window gets the settings' ServiceUri plus the project's Id
        /// and EntityName; ServiceUri must be absolute or the Uri constructor throws. Without an
        /// open project, the parameterless overload is used.
        /// </summary>
        private RelayCommand CreateOpenInNewWindowCommand()
        {
            return new RelayCommand(param =>
            {
                var openProject = currentProjectProvider.GetCurrentOpenedProject();
                if (openProject != null)
                {
                    this.newWindowManager.OpenNewWindow(new Uri(this.settings.ServiceUri, UriKind.Absolute), openProject.Id, openProject.EntityName);
                }
                else
                {
                    this.newWindowManager.OpenNewWindow();
                }
            });
        }

        /// <summary>
        /// Binds the application-wide commands to this menu: New opens the project creation, and the
        /// browse commands of the navigation buttons walk the navigation history.
        /// </summary>
        private void AddApplicationsCommand(IApplicationCommandService commandService)
        {
            commandService.AddApplicationCommandBinding(ApplicationCommands.New, ShowCreateNewProject, CanCreateNewProject);
            // Back and forward call the navigation history directly and are enabled by its
            // CanGoBack and CanGoForward.
            commandService.AddApplicationCommandBinding(NavigationCommands.BrowseBack, navigationHistory.GoBack, CanNavigateBack);
            commandService.AddApplicationCommandBinding(NavigationCommands.BrowseForward, navigationHistory.GoForward, CanNavigateForward);
        }

        private bool CanNavigateBack()
        {
            return navigationHistory.CanGoBack;
        }

        private bool CanNavigateForward()
        {
            return navigationHistory.CanGoForward;
        }
    }
}
