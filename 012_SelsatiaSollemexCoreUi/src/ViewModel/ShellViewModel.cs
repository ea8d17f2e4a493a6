/*
 * Drives the main window's title, info bar, full-screen toggle and shell-level command
 * availability. The constructor builds the tool name once, sets the first title, and subscribes to
 * project closing, closed and opened events on the event aggregator. On open, a weak listener is
 * attached to the current project so an EntityName change reaches ReceiveWeakEvent and rebuilds
 * the title; on closing and on closed that listener is removed. Undo/redo stays enabled only while
 * the online monitoring collection is empty, and info messages published through
 * SetInfoMessageEvent are copied into bound properties and re-announced through Notification on
 * the dispatcher.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Prism.Events;
using JetBrains.Annotations;
using ClosingProjectEvent = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEvent;

#endregion

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class ShellViewModel : NotifyBindableBase, IWeakEventListener, INotifyActionPerformed
    {
        #region Static Fields

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ShellViewModel));

        #endregion

        #region Fields

        private readonly IApplicationCommandService applicationCommandService;
        private readonly IApplicationResourceFinder applicationResourceFinder;
        private readonly IAsyncResultNotifier notifier;
        private readonly Lazy<IRegionManagerWrapper> regionManager;

        private readonly IComponentVersions componentVersions;

        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly Lazy<IWorkbenchViewModel> workbenchViewmodel;
        private readonly IWeakPropertyChangedEventManagerProvider weakPropertyChangedEventManagerProvider;

        private InfoMessageEventLevel errorsAvailability;
        private string title;
        private string toolName;
        /// <summary>
        /// Window state saved on entering full screen, so leaving it restores a normal or maximized
        /// window instead of forcing one.
        /// </summary>
        private WindowState oldWindowState;

        #endregion

        #region Constructors and Destructors

        public ShellViewModel(
            ICurrentProjectProvider currentProjectProvider,
            IEventAggregator eventAggregator,
            IWeakPropertyChangedEventManagerProvider weakPropertyChangedEventManagerProvider,
            IApplicationResourceFinder applicationResourceFinder,
            IComponentVersions componentVersions,
            IDataPointOnlineMonitoringInformation dataPointOnlineMonitoringInformation,
            IShellService shellService,
            IApplicationCommandService applicationCommandService,
            IAsyncResultNotifier notifier,
            Lazy<IWorkbenchViewModel> workbenchViewmodel,
            Lazy<IRegionManagerWrapper> regionManager)
        {
            CommonFunctionsActivationStatus = shellService;
            this.applicationCommandService = applicationCommandService;
            this.notifier = notifier;
            this.workbenchViewmodel = workbenchViewmodel;
            this.regionManager = regionManager;
            this.componentVersions = componentVersions;
            this.currentProjectProvider = currentProjectProvider;
            this.eventAggregator = eventAggregator;
            this.weakPropertyChangedEventManagerProvider = weakPropertyChangedEventManagerProvider;
            this.applicationResourceFinder = applicationResourceFinder;
            // Runs before any event subscription, so the first title reflects whatever the
            // provider reports now; if a project is already open at this point, no EntityName
            // listener exists until the next OpenedProjectEvent.
            Initialize();

            this.FullScreenModeCommand = this.CreateFullScreenModeCommand();
            this.RegisterForProjectOpenCloseEvents();
            this.SubscribeToEventAggregator();
            this.CommonFunctionsActivationStatus.AreNavigationCommandsEnabled = true;

            // Undo/redo is off while at least one data point is monitored online; the observer
            // below re-evaluates this on each change of the collection, e.g. adding the first
            // monitored point disables it and removing the last enables it again.
            var dataPointMonitoringRunning = dataPointOnlineMonitoringInformation.Monitoring.Any();
            this.CommonFunctionsActivationStatus.IsUndoRedoEnabled = !dataPointMonitoringRunning;

            new CollectionObserverFactory().Observe(dataPointOnlineMonitoringInformation.Monitoring).OnChangeDo(
                _ =>
                {
                    dataPointMonitoringRunning = dataPointOnlineMonitoringInformation.Monitoring.Any();
                    this.CommonFunctionsActivationStatus.IsUndoRedoEnabled = !dataPointMonitoringRunning;
                }).Register(this);

            // The assistant is only enabled for projects flagged SyriTro; a null argument or
            // model counts as not flagged.
            eventAggregator.GetEvent<OpenedProjectEvent>()?.Subscribe(
                arg =>
                {
                    this.CommonFunctionsActivationStatus.EnableAssistant =
                        (arg?.ProjectModel as IProjectModel)?.SyriTro ?? false;
                });

            // ClosedProjectEvent has two handlers here: this one only clears the assistant flag,
            // while OnClosedProject rebuilds the title and drops the name listener.
            eventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe(
                arg =>
                {
                    this.CommonFunctionsActivationStatus.EnableAssistant = false;
                });

            Log.Info("Selsatia.Sollemex.ViewModels Shellviewmodel loaded");
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised through OnNotification, which invokes the handlers through Dispatch at Normal
        /// priority rather than on the caller's thread.
        /// </summary>
        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        #endregion

        #region Public Properties

        public IShellService CommonFunctionsActivationStatus { get; }

        public ICommand FullScreenModeCommand { get; }

        public Visibility HeaderVisibility
        {
            get { return this.Get<Visibility>(); }
            set { this.Set(value); }
        }

        public string InfoMessage
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Unlike the Get/Set-backed properties, this setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public InfoMessageEventLevel ErrorsAvailability
        {
            get { return errorsAvailability; }
            set
            {
                errorsAvailability = value;
                this.RaisePropertyChanged();
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Always returns true, so deletion is never blocked by this check; DeleteProjectHandler
        /// decides by looking at the active view.
        /// </summary>
        [UsedImplicitly]
        public bool CanDeleteProjectHandler()
        {
            return true;
        }

        [UsedImplicitly]
        public void DeleteProjectHandler()
        {
            // Forwards only when a UserProjects view is active in MiddleRegion; otherwise the call
            // does nothing.
            if (IsWorkbenchViewActive())
            {
                workbenchViewmodel.Value.DeleteProjectHandler();
            }
        }

        public void SetCommands()
        {
            // The check uses a fresh KeyBinding with the same command, key and modifiers, so
            // repeated calls to SetCommands add F11 only if Contains does not report an equal
            // binding.
            if (!applicationCommandService.Contains(new KeyBinding(FullScreenModeCommand, Key.F11, ModifierKeys.None)))
            {
                applicationCommandService.Add(new KeyBinding(FullScreenModeCommand, Key.F11, ModifierKeys.None));
            }
        }

        /// <summary>
        /// Only an EntityName change rebuilds the title; any other event or property is ignored,
        /// yet true is returned in every case, which tells the WPF weak event manager the event was
        /// handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is PropertyChangedEventArgs eventArgs)
            {
                if (eventArgs.PropertyName == "EntityName")
                {
                    this.SetTitle();
                }
            }

            return true;
        }

        #endregion

        private bool IsWorkbenchViewActive()
        {
            // First access to the lazy region manager happens here, so it is created only when a
            // delete is requested.
            return regionManager.Value.GetActiveViews<UserProjects>("MiddleRegion").Any();
        }

        #region Methods

        private void SubscribeToEventAggregator()
        {
            eventAggregator.GetEvent<SetInfoMessageEvent>().Subscribe(this.OnReceiveInfoMessage);
        }

        private void OnReceiveInfoMessage(SetInfoMessageEventArgs args)
        {
            InfoMessage = args.InfoMessage;
            ErrorsAvailability = args.ErrorsAvailability;
            OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.SetInfoMessage));
        }

        private void RegisterForProjectOpenCloseEvents()
        {
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(this.OnClosingProject);
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(this.OnClosedProject);
            // The event argument is ignored; OnOpenProject reads the project from
            // currentProjectProvider instead.
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(ignoredArgs => this.OnOpenProject());
        }

        private void OnClosingProject(SelsatiaEventArgs obj)
        {
            // Runs while the project is still the current one, so the listener is removed from the
            // same object it was added to.
            this.weakPropertyChangedEventManagerProvider.RemoveListener(
                this.currentProjectProvider.GetCurrentOpenedProject(),
                this,
                nameof(IProjectModel.EntityName));
        }

        private void Initialize()
        {
            var companyName = this.applicationResourceFinder.FindResource("CompanyName") as string;
            var toolName = this.applicationResourceFinder.FindResource("ToolName") as string;

            // The whitespace test also covers the empty case. Example: company "C" and tool "T"
            // give "C T"; a blank or missing company gives just "T".
            if (!string.IsNullOrEmpty(companyName) && !string.IsNullOrWhiteSpace(companyName))
            {
                this.toolName = $"{companyName} {toolName}";
            }
            else
            {
                this.toolName = toolName;
            }

            this.SetTitle();
        }

        private void OnOpenProject()
        {
            // The expression names EntityName as the watched property, matching the name passed to
            // RemoveListener on closing and closed.
            this.weakPropertyChangedEventManagerProvider.AddListener(
                this.currentProjectProvider.GetCurrentOpenedProject(),
                this,
                () => this.currentProjectProvider.GetCurrentOpenedProject().EntityName);

            this.SetTitle();
        }

        private void OnClosedProject(SelsatiaEventArgs selsatiaEventArgs)
        {
            // The title is rebuilt first; the removal that follows uses whatever
            // GetCurrentOpenedProject returns after the close.
            this.SetTitle();

            this.weakPropertyChangedEventManagerProvider.RemoveListener(
                this.currentProjectProvider.GetCurrentOpenedProject(),
                this,
                nameof(IProjectModel.EntityName));
        }

        private void SetTitle()
        {
            if (this.currentProjectProvider.IsProjectOpen())
            {
                var projectName = this.currentProjectProvider.GetCurrentOpenedProject().EntityName;
                // Example: project "Plant", tool name "C T" and a short version string "3.1" give
                // "Plant - C T 3.1"; without an open project the result is "C T 3.1".
                Title = $"{projectName} - {this.toolName} {this.componentVersions.Obvobex.ToShortString()}";
            }
            else
            {
                Title = $"{this.toolName} {this.componentVersions.Obvobex.ToShortString()}";
            }

            // The suffix is appended last, after the project and version parts; it is skipped
            // under NUnit, so the title there does not depend on the runner's rights.
            if (this.IsAdministrator() && !UnitTestDetector.IsRunningFromNUnit)
            {
                Title = $"{Title} ({Resources.Resources.Admin})";
            }
        }

        private bool IsAdministrator()
        {
            // The current Windows identity is queried anew on each SetTitle call.
            var currentIdentity = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            var isrole = currentIdentity.IsInRole(WindowsBuiltInRole.Administrator);
            return isrole;
        }

        private RelayCommand CreateFullScreenModeCommand()
        {
            return new RelayCommand(ignored =>
                {
                    // A borderless window is the full-screen marker, so the toggle picks its
                    // direction from WindowStyle alone.
                    if (Application.Current.MainWindow.WindowStyle == WindowStyle.None)
                    {
                        Application.Current.MainWindow.WindowStyle = WindowStyle.SingleBorderWindow;
                        // Restores the state saved when full screen was entered.
                        Application.Current.MainWindow.WindowState = oldWindowState;
                        Application.Current.MainWindow.ResizeMode = ResizeMode.CanResize;
                        HeaderVisibility = Visibility.Visible;

                        // Swapping the shared resource restyles every element bound to
                        // SelsatiaBorderScreenStyle through DynamicResource.
                        Application.Current.Resources["SelsatiaBorderScreenStyle"] =
                            Application.Current.Resources["SelsatiaBorderScreenDefaultStyle"] as Style;

                        // Any = false announces leaving full screen; the other branch publishes
                        // true on entry.
                        this.eventAggregator.GetEvent<FullScreenModeEvent>().Publish(new SelsatiaEventArgs { Any = false });
                    }
                    else
                    {
                        // The warning is shown before the window changes, and the current state is
                        // saved before it is overwritten by Maximized.
                        this.notifier.Notify(Resources.Resources.FullscreenmodeMessage, InfoMessageEventLevel.Warning);
                        oldWindowState = Application.Current.MainWindow.WindowState;

                        // The border is removed before maximizing and resizing is locked, so the
                        // window fills the screen and cannot be dragged back to a smaller size.
                        Application.Current.MainWindow.WindowStyle = WindowStyle.None;
                        Application.Current.MainWindow.WindowState = WindowState.Maximized;
                        Application.Current.MainWindow.ResizeMode = ResizeMode.NoResize;
                        // Collapsing the header hides it from bindings on HeaderVisibility while
                        // in full screen.
                        HeaderVisibility = Visibility.Collapsed;

                        Application.Current.Resources["SelsatiaBorderScreenStyle"] =
                            Application.Current.Resources["SelsatiaBorderFullScreenStyle"] as Style;

                        this.eventAggregator.GetEvent<FullScreenModeEvent>().Publish(new SelsatiaEventArgs {Any = true});
                    }
                },
                false);
        }

        public void CloseProject()
        {
            this.currentProjectProvider.CloseProject();
        }

        /// <summary>
        /// Closing is offered only while a project is open.
        /// </summary>
        public bool CanCloseProject()
        {
            return this.currentProjectProvider.IsProjectOpen();
        }

        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            // The local copy keeps the handler list seen at the null check; the dispatched
            // delegate invokes that snapshot even if handlers change before it runs.
            var handler = Notification;
            if (handler != null)
            {
                Dispatch.Action((System.Action)(() => handler.Invoke(this, e)), DispatcherPriority.Normal);
            }
        }

        #endregion
    }
}
