/*
 * Drives the main window's title, status message and command-availability flags. The constructor
 * builds the tool name from application resources and sets an initial title, then subscribes to
 * project opened, closing and closed events and to info-message events on the event aggregator.
 * Opening a project adds weak property listeners for the project's EntityName and the monitoring
 * flag; those changes reach ReceiveWeakEvent, which retitles the window or toggles undo/redo, and
 * closing removes them again. Info messages update InfoMessage and ErrorsAvailability and then
 * raise Notification through Dispatch.Action.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.ViewModel
{
    public class ShellViewModel : BindableBase, IWeakEventListener, INotifyActionPerformed
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IApplicationResourceFinder applicationResourceFinder;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly IWeakPropertyChangedEventManagerProvider weakPropertyChangedEventManagerProvider;
        private readonly IComponentVersions componentVersions;
        private readonly IDataPointOnlineMonitoringInformation dataPointOnlineMonitoringInformation;
        private readonly IShellService shellService;
        private string title;
        string toolName = string.Empty;
        private Universal.Infrastructure.InfoMessageEventLevel errorsAvailability;
        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public ShellViewModel(ICurrentProjectProvider currentProjectProvider,
            IEventAggregator eventAggregator,
            IWeakPropertyChangedEventManagerProvider weakPropertyChangedEventManagerProvider,
            IApplicationResourceFinder applicationResourceFinder,
            IComponentVersions componentVersions,
            IDataPointOnlineMonitoringInformation dataPointOnlineMonitoringInformation,
            IShellService shellService)
        {
            this.shellService = shellService;
            this.componentVersions = componentVersions;
            this.dataPointOnlineMonitoringInformation = dataPointOnlineMonitoringInformation;
            this.currentProjectProvider = currentProjectProvider;
            this.eventAggregator = eventAggregator;
            this.weakPropertyChangedEventManagerProvider = weakPropertyChangedEventManagerProvider;
            this.applicationResourceFinder = applicationResourceFinder;

            Log.Info("Selsatia.Sollemex.ViewModels Shellviewmodel loaded");

            // Initialize must run before any title update, because SetTitle uses the toolName it
            // computes.
            Initialize();

            RegisterForProjectOpenCloseEvents();
            SubscribeToEventAggregator();
            this.shellService.AreNavigationCommandsEnabled = true;
            // Undo/redo starts enabled only when online monitoring is not active; later changes
            // arrive through the IsMonitoring listener added when a project opens.
            this.shellService.IsUndoRedoEnabled = !this.dataPointOnlineMonitoringInformation.IsMonitoring;
        }

        /// <summary>
        /// Exposed so the view can bind to the flags of the injected shell service.
        /// </summary>
        public IShellService CommonFunctionsActivationStatus
        {
            get
            {
                return shellService;
            }
        }

        public string InfoMessage
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public InfoMessageEventLevel ErrorsAvailability
        {
            get
            {
                return errorsAvailability;
            }

            set
            {
                errorsAvailability = value;
                RaisePropertyChanged(() => ErrorsAvailability);
            }
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Only property-change events are acted on; anything else, and any other property name, is
        /// accepted and ignored by returning true.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var eventArgs = e as PropertyChangedEventArgs;
            if (eventArgs == null)
            {
                return true;
            }

            switch (eventArgs.PropertyName)
            {
                case "EntityName":
                    SetTitle();
                    break;
                case "IsMonitoring":
                    shellService.IsUndoRedoEnabled = !dataPointOnlineMonitoringInformation.IsMonitoring;
                    break;
            }

            return true;
        }

        public void CloseProject()
        {
            currentProjectProvider.CloseProject();
        }

        public bool CanCloseProject()
        {
            return currentProjectProvider.IsProjectOpen();
        }

        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            // Copying the delegate to a local first means the null check and the call use the same
            // handler list even if a subscriber detaches in between.
            var handler = Notification;
            if (handler != null)
            {
                // The invocation itself is handed to Dispatch.Action rather than called directly
                // here.
                Dispatch.Action(() => handler(this, e));
            }
        }

        private void SubscribeToEventAggregator()
        {
            eventAggregator.GetEvent<SetInfoMessageEvent>().Subscribe(OnReceiveInfoMessage);
        }

        private void OnReceiveInfoMessage(SetInfoMessageEventArgs args)
        {
            InfoMessage = args.InfoMessage;
            // Both values are set before the notification, so subscribers reading them see the new
            // status.
            ErrorsAvailability = args.ErrorsAvailability;
            OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.ToolStatusChanged));
        }

        private void RegisterForProjectOpenCloseEvents()
        {
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(OnClosingProject);
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(OnClosedProject);
            // The opened event's arguments are not needed, so they are discarded.
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe((args) => OnOpenProject());
        }

        private void OnClosingProject(SelsatiaEventArgs obj)
        {
            // Runs while the project is still current, so the EntityName listener is detached from
            // the project being closed.
            weakPropertyChangedEventManagerProvider.RemoveListener(currentProjectProvider.GetCurrentOpenedProject(), this, "EntityName");
        }

        private void Initialize()
        {
            var companyName = applicationResourceFinder.FindResource("CompanyName");
            var influencedToolName = applicationResourceFinder.FindResource("ToolName");

            // Example: company resource 'X' and tool resource 'Y' give 'X Y'; an empty or
            // whitespace company name leaves just 'Y'.
            if (!string.IsNullOrEmpty(companyName) && !string.IsNullOrWhiteSpace(companyName))
            {
                toolName = string.Format("{0} {1}", companyName, influencedToolName);
            }
            else
            {
                toolName = influencedToolName;
            }

            SetTitle();
        }

        private void OnOpenProject()
        {
            // The lambda names the property to watch; EntityName changes then reach
            // ReceiveWeakEvent and retitle the window.
            weakPropertyChangedEventManagerProvider.AddListener(currentProjectProvider.GetCurrentOpenedProject(), this, () => currentProjectProvider.GetCurrentOpenedProject().EntityName);
            weakPropertyChangedEventManagerProvider.AddListener(dataPointOnlineMonitoringInformation, this, () => dataPointOnlineMonitoringInformation.IsMonitoring);
            SetTitle();
        }

        private void OnClosedProject(SelsatiaEventArgs selsatiaEventArgs)
        {
            // When no project is open, SetTitle falls back to tool name and version only.
            SetTitle();
            weakPropertyChangedEventManagerProvider.RemoveListener(currentProjectProvider.GetCurrentOpenedProject(), this, "EntityName");
            // PropertyNameResolver turns the lambda into the property's name string, the form
            // RemoveListener takes here.
            weakPropertyChangedEventManagerProvider.RemoveListener(dataPointOnlineMonitoringInformation, this, PropertyNameResolver.GetPropertyName(() => dataPointOnlineMonitoringInformation.IsMonitoring));
        }

        private void SetTitle()
        {
            if (currentProjectProvider.IsProjectOpen())
            {
                var entityName = currentProjectProvider.GetCurrentOpenedProject().EntityName;

                Title = string.Format("{0} - {1} {2}", entityName, toolName, componentVersions.Obvobex.ToShortString());
            }
            else
            {
                Title = toolName + " " + componentVersions.Obvobex.ToShortString();
            }
        }
    }
}
