using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Validation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace Selsatia.Sollemex.ViewModel
{
    /// <summary>
    /// View model for all messages/validation messages that are to be shown in various views through the application.
    /// </summary>
    public class MessageServiceViewModel : NotificationObject, IWeakEventListener, IMessageServiceViewModel
    {
        /// <summary>
        /// Log target for weak events from a sender this view model did not subscribe to.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (MessageServiceViewModel));
        private readonly IValidationService validationService;
        private readonly IViewController viewController;
        private readonly INavigationHistory navigationHistory;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private bool isMessageWindowOpen;
        private bool canExecuteValidateCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageServiceViewModel"/> class.
        /// </summary>
        /// <param name="validationService">The validation service.</param>
        /// <param name="viewController">The view controller.</param>
        /// <param name="navigationHistory">History for saving already visited pages</param>
        /// <param name="navigationRequestPerformer">Pagenavigation</param>
        public MessageServiceViewModel(IValidationService validationService,
            IViewController viewController,
            INavigationHistory navigationHistory,
            INavigationRequestPerformer navigationRequestPerformer)
        {
            this.validationService = validationService;
            this.viewController = viewController;
            this.navigationHistory = navigationHistory;
            this.navigationRequestPerformer = navigationRequestPerformer;

            // The can-execute delegate reads the flag, so the button greys out while a validation
            // run is pending.
            ValidateCommand = new DelegateCommand(
                async () => await ExecuteValidateCommand(),
                () => CanExecuteValidateCommand);

            // The false argument belongs to RelayCommand's own signature; execution only acts on a
            // ValidationMessage with links.
            NavigateCommand = new RelayCommand(ExecuteNavigation, false);

            // Assigned after ValidateCommand exists, because the setter calls
            // RaiseCanExecuteChanged on it.
            CanExecuteValidateCommand = true;

            Messages = this.validationService.ValidationMessages;

            // The default view is shared by every control bound to this collection, so all of them
            // show messages sorted by level and grouped by source without their own sorting.
            var groupedMessages = CollectionViewSource.GetDefaultView(Messages);
            groupedMessages.SortDescriptions.Add(new SortDescription("Level", ListSortDirection.Ascending));
            groupedMessages.GroupDescriptions.Add(new PropertyGroupDescription("Source"));

            // Weak subscription, so the long-lived validation service does not keep this view
            // model alive through its CollectionChanged handler.
            CollectionChangedEventManager.AddListener(this.validationService.ValidationMessages, this);
        }

        public AggregatedObservableCollection<ValidationMessage> Messages { get; private set; }
        public DelegateCommand ValidateCommand { get; private set; }

        public ICommand NavigateCommand { get; private set; }
        /// <summary>
        /// Every read creates a new command instance; callers should bind it once rather than
        /// compare instances.
        /// </summary>
        public RelayCommand ShowMessageServiceCommand
        {
            get
            {
                return new RelayCommand(
                    param => DoShowMessageService(),
                    false);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether message window is open.
        /// </summary>
        /// <value><c>true</c> if message window is open; otherwise, <c>false</c>.</value>
        public bool IsMessageWindowOpen
        {
            get
            {
                return this.isMessageWindowOpen;
            }
            set
            {
                this.isMessageWindowOpen = value;
                RaisePropertyChanged(() => IsMessageWindowOpen);
            }
        }

        public bool HasErrors
        {
            // Computed on each read; ReceiveWeakEvent raises the change notification whenever the
            // message collection changes.
            get { return validationService.ValidationMessages.Any(validationMessage => validationMessage.Level == ErrorLevel.Error); }
        }

        public bool HasWarnings
        {
            get { return validationService.ValidationMessages.Any(validationMessage => validationMessage.Level == ErrorLevel.Warning); }
        }


        /// <summary>
        /// Gets or sets a value indicating whether <see cref="ExecuteValidateCommand"/> can be executed.
        /// </summary>
        /// <value>
        /// <c>true</c> if <see cref="ExecuteValidateCommand"/> can be executed; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This also invalidates <see cref="ValidateCommand"/>.
        /// </remarks>
        private bool CanExecuteValidateCommand
        {
            get { return canExecuteValidateCommand; }
            set
            {
                canExecuteValidateCommand = value;
                ValidateCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Receives the weak event.
        /// </summary>
        /// <param name="managerType">Type of the manager.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        /// <returns>
        /// True, if event was consumed, otherwise false.
        /// </returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var args = e as NotifyCollectionChangedEventArgs;
            // Only changes of the validation message collection refresh HasErrors and HasWarnings;
            // anything else is logged.
            if (args != null && sender == validationService.ValidationMessages)
            {
                RaisePropertyChanged(()=> HasErrors);
                RaisePropertyChanged(()=> HasWarnings);
                return true;
            }

            Log.Warn(string.Format(CultureInfo.InvariantCulture,
                                   "Unknown weak event recieved.\n  EventArgs = {0}\n  Sender = {1}", e, sender));
            // Returns true even for unknown events so the weak event manager does not treat them
            // as unhandled.
            return true;
        }

        /// <summary>
        /// Executes the validate command.
        /// </summary>
        internal async Task ExecuteValidateCommand()
        {
            // Disabled for the whole await so a second run cannot start while one is pending. If
            // ValidateAsync throws, the flag stays false and the command remains disabled.
            CanExecuteValidateCommand = false;
            await validationService.ValidateAsync();
            CanExecuteValidateCommand = true;
        }

        private void ExecuteNavigation(object param)
        {
            ValidationMessage message = param as ValidationMessage;
            if (message != null && message.Links != null)
            {
                // The history is cleared before jumping, so the breadcrumb trail begins again at
                // the message's target.
                navigationHistory.ResetHistory();
                navigationRequestPerformer.PerformNavigation(message.Links);
            }
        }

        private void DoShowMessageService()
        {
            // Guard against opening the message window twice; the flag is set here but never reset
            // in this class.
            if (!IsMessageWindowOpen)
            {
                DispatchShowMessageService();

                IsMessageWindowOpen = true;
            }
        }

        private void DispatchShowMessageService()
        {
            // Passes the show call to Dispatch.Action with Normal priority.
            Dispatch.Action(viewController.ShowMessageService, DispatcherPriority.Normal, true);
        }
    }
}
