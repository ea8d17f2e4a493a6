/*
 * Exposes the validation service's messages to the view, sorted by Level and grouped by Source
 * through their default collection view, and offers commands to run validation and to jump to a
 * message's links. A weak collection-changed listener on that same message collection re-raises
 * HasErrors and HasWarnings, which are computed on each read rather than stored. The validate
 * command disables itself for the length of one asynchronous validation run, so it cannot be
 * started twice at once. The message window is shown through the view controller, at most once
 * while IsMessageWindowOpen is true.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Validation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace Selsatia.Sollemex.ViewModel
{
    public class MessageServiceViewModel : NotificationObject, IWeakEventListener, IMessageServiceViewModel
    {
        readonly IValidationService validationService;
        readonly IViewController viewController;
        readonly INavigationHistory navigationHistory;
        readonly INavigationRequestPerformer navigationRequestPerformer;
        bool isMessageWindowOpen;
        bool canExecuteValidateCommand;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MessageServiceViewModel));

        public MessageServiceViewModel(
            IValidationService validationService, IViewController viewController, INavigationHistory navigationHistory, INavigationRequestPerformer navigationRequestPerformer)
        {
            this.validationService = validationService;
            this.viewController = viewController;
            this.navigationHistory = navigationHistory;
            this.navigationRequestPerformer = navigationRequestPerformer;
            // The can-execute lambda reads the property on each query, so the
            // RaiseCanExecuteChanged call in its setter is what makes bound buttons ask again.
            ValidateCommand = new DelegateCommand(async () => await ExecuteValidateCommand(), () => CanExecuteValidateCommand);
            NavigateCommand = new RelayCommand(ExecuteNavigation);

            CanExecuteValidateCommand = true;

            Messages = this.validationService.ValidationMessages;
            // Sorting and grouping go on the default view shared by every binding to this
            // collection, so all views of Messages show the same order and groups.
            var view = CollectionViewSource.GetDefaultView(Messages);
            view.SortDescriptions.Add(new SortDescription("Level", ListSortDirection.Ascending));
            view.GroupDescriptions.Add(new PropertyGroupDescription("Source"));
            // Weak registration keeps the service's collection from holding this view model alive.
            CollectionChangedEventManager.AddListener(this.validationService.ValidationMessages, this);
        }

        public AggregatedObservableCollection<ValidationMessage> Messages { get; private set; }

        public DelegateCommand ValidateCommand { get; private set; }

        public ICommand NavigateCommand { get; private set; }

        public RelayCommand ShowMessageServiceCommand
        {
            // A new command object is built on each read of this property.
            get { return new RelayCommand(param => DoShowMessageService()); }
        }

        public bool IsMessageWindowOpen
        {
            get
            {
                return isMessageWindowOpen;
            }
            set
            {
                isMessageWindowOpen = value;
                RaisePropertyChanged(
                    () => IsMessageWindowOpen);
            }
        }

        public bool HasErrors
        {
            get { return validationService.ValidationMessages.Any(validationMessage => validationMessage.Level == ErrorLevel.Error); }
        }

        public bool HasWarnings
        {
            get { return validationService.ValidationMessages.Any(validationMessage => validationMessage.Level == ErrorLevel.Warning); }
        }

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
        /// Every event, known or not, is reported as handled by returning true; unrecognised ones
        /// are only logged.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var collectionChangedEventArgs = e as NotifyCollectionChangedEventArgs;
            if (collectionChangedEventArgs != null && sender == validationService.ValidationMessages)
            {
                RaisePropertyChanged(() => HasErrors);
                RaisePropertyChanged(() => HasWarnings);
                return true;
            }

            Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unknown weak event recieved.\n  EventArgs = {0}\n  Sender = {1}", e, sender));
            return true;
        }

        internal async Task ExecuteValidateCommand()
        {
            // Disabled before the await and re-enabled after it completes, so the command stays
            // unavailable for the whole validation run.
            CanExecuteValidateCommand = false;
            await validationService.ValidateAsync();
            CanExecuteValidateCommand = true;
        }

        private void ExecuteNavigation(object param)
        {
            var message = param as ValidationMessage;
            // A parameter that is not a ValidationMessage, or one without links, does nothing.
            if (message != null && message.Links != null)
            {
                // History is cleared first, so navigating to the links starts a fresh history.
                navigationHistory.ResetHistory();
                navigationRequestPerformer.PerformNavigation(message.Links);
            }
        }

        private void DoShowMessageService()
        {
            // Once open, repeated calls do nothing until something sets IsMessageWindowOpen back
            // to false.
            if (!IsMessageWindowOpen)
            {
                DispatchShowMessageService();
                IsMessageWindowOpen = true;
            }
        }

        private void DispatchShowMessageService()
        {
            Dispatch.Action(viewController.ShowMessageService);
        }
    }
}
