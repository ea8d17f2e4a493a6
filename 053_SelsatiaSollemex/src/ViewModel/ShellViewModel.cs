/*
 * Keeps the shell window's title in step with the open project's name, the tool name and the short
 * string of the Obvobex component version, and forwards info messages to the shell. The
 * constructor stores its services, builds the tool name once, sets the first title, then
 * subscribes to project and info-message events on the event aggregator. On project open it adds a
 * weak listener for the project's EntityName property, so a rename reaches ReceiveWeakEvent and
 * rebuilds the title; closing removes that listener and closed resets the title. Incoming info
 * messages update two bound properties and then raise Notification.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.Prism.ViewModel;
using log4net;
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.ViewModel
{
    public class ShellViewModel : NotificationObject, IWeakEventListener, IShellService, INotifyActionPerformed
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IApplicationResourceFinder applicationResourceFinder;
        private ICurrentProjectProvider currentProjectProvider;
        private IEventAggregator eventAggregator;
        private IWeakPropertyChangedEventManagerProvider weakPropertyChangedEventManagerProvider;
        private string title;
        /// <summary>
        /// Set once by Initialize and reused by every SetTitle call.
        /// </summary>
        private string toolName;
        private string infoMessage;
        private InfoMessageEventLevel errorsAvailability;
        private bool isUndoRedoEnabled;
        private IComponentVersions componentVersions;


        public ShellViewModel(ICurrentProjectProvider currentProjectProvider,
            IEventAggregator eventAggregator,
            IWeakPropertyChangedEventManagerProvider weakPropertyChangedEventManagerProvider,
            IApplicationResourceFinder applicationResourceFinder,
            IComponentVersions componentVersions)
        {
            this.componentVersions = componentVersions;
            this.currentProjectProvider = currentProjectProvider;
            this.eventAggregator = eventAggregator;
            this.weakPropertyChangedEventManagerProvider = weakPropertyChangedEventManagerProvider;
            this.applicationResourceFinder = applicationResourceFinder;

            // The backing field starts false, so this assignment passes the setter's equality
            // check and raises a change.
            IsUndoRedoEnabled = true;

            Log.Info("Selsatia.Sollemex.ViewModels Shellviewmodel loaded");

            // Must follow the field assignments, because SetTitle reads currentProjectProvider and
            // componentVersions.
            Initialize();

            RegisterForProjectOpenCloseEvents();
            SubscribeToEventAggregator();
        }

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;
               
        public string InfoMessage
        {
            get { return infoMessage; }
            set
            {
                infoMessage = value;
                RaisePropertyChanged(() => InfoMessage);
            }
        }

        public InfoMessageEventLevel ErrorsAvailability
        {
            get { return errorsAvailability; }
            set
            {
                errorsAvailability = value;
                RaisePropertyChanged(() => ErrorsAvailability);
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public bool IsUndoRedoEnabled
        {
            get { return isUndoRedoEnabled; }
            set
            {
                // Skips the change notification when the value is unchanged.
                if (value.Equals(isUndoRedoEnabled))
                    return;

                isUndoRedoEnabled = value;
                RaisePropertyChanged(() => IsUndoRedoEnabled);
            }
        }

      
        /// <summary>
        /// Only an EntityName change rebuilds the title; every event is still reported as handled
        /// by returning true.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is PropertyChangedEventArgs && ((PropertyChangedEventArgs) e).PropertyName == "EntityName")
            {
                SetTitle();
            }

            return true;
        }

        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            // Copying the delegate first means a handler removed after the null check is still the
            // one invoked.
            var handler = Notification;
            if (handler != null)
                Dispatch.Action(() => handler(this, e));
        }

        private void SubscribeToEventAggregator()
        {
            eventAggregator.GetEvent<SetInfoMessageEvent>().Subscribe(OnReceiveInfoMessage);
        }

        private void OnReceiveInfoMessage(SetInfoMessageEventArgs args)
        {
            InfoMessage = args.InfoMessage;
            // Both properties are set before the notification, so listeners of InfoMessageChanged
            // see the new message and level together.
            ErrorsAvailability = args.ErrorsAvailability;

            OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.InfoMessageChanged));
        }

        private void RegisterForProjectOpenCloseEvents()
        {
            eventAggregator
                .GetEvent<ClosingProjectEvent>()
                .Subscribe(OnClosingProject);
            eventAggregator
                .GetEvent<ClosedProjectEvent>()
                .Subscribe(OnClosedProject);

            eventAggregator
                .GetEvent<OpenedProjectEvent>()
                .Subscribe((ignoredArgs) => OnOpenProject());
        }

        private void OnClosingProject(SelsatiaEventArgs obj)
        {
            // Uses the same property name as OnOpenProject so the listener added on open is the
            // one taken away.
            weakPropertyChangedEventManagerProvider.RemoveListener(currentProjectProvider.GetCurrentOpenedProject() as IDynamicModel, this, "EntityName");
        }

        private void Initialize()
        {
            var companyName = applicationResourceFinder.FindResource("CompanyName");
            var productName = applicationResourceFinder.FindResource("ToolName"); 

            // With a company of "X" and a tool of "Y" the tool name is "X Y"; an empty or blank
            // company leaves just "Y".
            if (!string.IsNullOrEmpty(companyName) && !string.IsNullOrWhiteSpace(companyName))
            {
                toolName = $"{companyName} {productName}";
            }
            else
            {
                toolName = productName;
            }
            SetTitle();
        }

        private void OnOpenProject()
        {
            // Registering for EntityName lets a later rename of the project reach ReceiveWeakEvent
            // and update the title.
            weakPropertyChangedEventManagerProvider.AddListener(currentProjectProvider.GetCurrentOpenedProject() as IDynamicModel, this, "EntityName");
            SetTitle();
        }

        private void OnClosedProject(SelsatiaEventArgs selsatiaEventArgs)
        {
            // By now the provider is asked again, so the title falls back to the form without a
            // project name when none is open.
            SetTitle();
        }

        private void SetTitle()
        {
            if (currentProjectProvider.IsProjectOpen())
            {
                string projectname = currentProjectProvider.GetCurrentOpenedProject().EntityName;
                // For a project named "P" and tool name "X Y" this gives "P - X Y" followed by the
                // version's short string.
                Title = $"{projectname} - {toolName} {componentVersions.Obvobex.ToShortString()}";
            }
            else
            {
                Title = $"{toolName} {componentVersions.Obvobex.ToShortString()}";
            }
        }
    }
}
