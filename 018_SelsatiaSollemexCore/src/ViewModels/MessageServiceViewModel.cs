/*
 * View model for the project check (message service) panel. It runs validation on command and
 * stores the messages in ProjectCheckStatus, then shows their count in the check button caption.
 * It sorts and groups the message view, navigates from a selected message, and opens the message
 * window. The window can be shown only while no validation lock is locked, and it is marked closed
 * when a navigation reports the "ProjectCheck" source.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.ViewModels
{
   public partial class MessageServiceViewModel : NotifyBindableBase, IMessageServiceViewModel
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MessageServiceViewModel));
        public MessageServiceViewModel(IProjectCheckStatus projectCheckStatus, IValidationService validationService, IViewController viewController, INavigationHistory navigationHistory, INavigationRequestPerformer navigationRequestPerformer, IEventAggregator eventAggregator, IEnumerable<IProjectValidationLock> projectValidationLocks)
        {
            ProjectCheckStatus = projectCheckStatus;
            this.validationService = validationService;
            this.viewController = viewController;
            this.navigationHistory = navigationHistory;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.projectValidationLocks = projectValidationLocks;
            // The commands must exist before the setters and init calls below, because those casts
            // ValidateCommand and ShowMessageServiceCommand to RelayCommand to raise
            // CanExecuteChanged.
            ValidateCommand = new RelayCommand(async o => await ExecuteValidateCommand(o), o => CanExecuteValidateCommand);
            NavigateCommand = new RelayCommand(ExecuteNavigation);
            ShowMessageServiceCommand = new RelayCommand(param => DoShowMessageService(), _ => canShowMessageService);
            // Initialization
            CanExecuteValidateCommand = true;
            InitializeCanShowMessageService();
            // Runs once, so the message view gets one sort and one grouping.
            ValidationMessagesChanged();
            // Subscribing here lets a navigation started from the check view close the message
            // window.
            eventAggregator.GetEvent<NavigationPerformedEvent>().Subscribe(OnNavigationPerformed);
            InitCheckButtonText();
        }
        private readonly IValidationService validationService;
        private readonly IViewController viewController;
        private readonly INavigationHistory navigationHistory;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IEnumerable<IProjectValidationLock> projectValidationLocks;
        public ICommand ValidateCommand { get; }
        public ICommand NavigateCommand { get; }
        public ICommand ShowMessageServiceCommand { get; }
        public bool IsMessageWindowOpen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        public string ProjectCheckButtonText
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        public IProjectCheckStatus ProjectCheckStatus { get; set; }
        private bool canExecuteValidateCommand = false;
        private bool canShowMessageService;
        /// <summary>
        /// Each change tells the validate command to recheck, which enables or disables the check
        /// button.
        /// </summary>
        private bool CanExecuteValidateCommand
        {
            get { return canExecuteValidateCommand; }
            set
            {
                canExecuteValidateCommand = value;
                ((RelayCommand)ValidateCommand).RaiseCanExecuteChanged();
            }
        }

        public override void Dispose()
        {
        }

        internal async Task ExecuteValidateCommand(object o)
        {
            // If ValidateAsync throws, the flag is still set back to true so the check button
            // is enabled again.
            CanExecuteValidateCommand = false;
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so the messages and the
                // flag are updated on the original thread.
                IValidationResult result = await this.validationService.ValidateAsync(true).ConfigureAwait(true);
                ProjectCheckStatus.SetMessages(result.Messages);
            }
            finally
            {
                CanExecuteValidateCommand = true;
            }
        }
        private void InitCheckButtonText()
        {
            // Keeps the caption in step with every change to the message collection; the direct
            // call sets the caption for the starting contents.
            new CollectionObserverFactory().Observe(ProjectCheckStatus.Messages).OnChangeDo(args => SetCheckButtonText()).Register(this);
            SetCheckButtonText();
        }

        private void SetCheckButtonText()
        {
            // With three messages the caption becomes the resource text plus " (3)"; with none it
            // is the resource text alone.
            var count = ProjectCheckStatus.Messages.Any() ? string.Format(" ({0})", ProjectCheckStatus.Messages.Count()) : string.Empty;
            ProjectCheckButtonText = Resources.Resources.ButtonProjectCheckCaption + count;
        }
        private void ExecuteNavigation(object param)
        {
            // Any parameter that is not a ValidationMessage, including null, is ignored.
            ValidationMessage validationMessage = param as ValidationMessage;
            if (validationMessage != null)
            {
                // Links take precedence: history is reset and navigation performed, and the dialog
                // action is not run.
                if (validationMessage.Links != null && validationMessage.Links.Any())
                {
                    this.navigationHistory.ResetHistory(true);
                    this.navigationRequestPerformer.PerformNavigation(validationMessage.Links);
                    return;
                }

                validationMessage.DialogAction?.Invoke();
            }
        }
        private void OnNavigationPerformed(NavigationPerformedEventArgs args)
        {
            if (args.NavigationSource.Equals("ProjectCheck"))
            {
                // check passed, now message window should be closed
                IsMessageWindowOpen = false;
            }
        }

        private void DoShowMessageService()
        {
            // The open flag stops a second show request while the window is open; it is cleared
            // again only by a "ProjectCheck" navigation.
            if (!this.IsMessageWindowOpen)
            {
                DispatchShowMessageService();
                this.IsMessageWindowOpen = true;
            }
        }

        private void DispatchShowMessageService()
        {
            Dispatch.Action(this.viewController.ShowMessageService, DispatcherPriority.Normal, true);
        }

        private void ValidationMessagesChanged()
        {
            // change sorting of the ProjectCheckView - exception first
            var view = CollectionViewSource.GetDefaultView(this.ProjectCheckStatus.Messages);
            // Ascending by Level, with the messages grouped by their Source.
            view.SortDescriptions.Add(new SortDescription("Level", ListSortDirection.Ascending));
            view.GroupDescriptions.Add(new PropertyGroupDescription("Source"));
        }

        private void InitializeCanShowMessageService()
        {
            // Each lock's IsLocked is observed so the show command updates whenever any lock
            // changes.
            foreach (var projectValidationLock in projectValidationLocks)
            {
                PropertyObserverFactory.CreateStatic(projectValidationLock, () => projectValidationLock.IsLocked).OnChangeDo(locker => LocksChanged()).Register(this);
            }
            LocksChanged();
        }

        private void LocksChanged()
        {
            // Allowed only when no lock is locked; with no locks at all it is always allowed.
            canShowMessageService = !projectValidationLocks.Any(locker => locker.IsLocked);
            ((RelayCommand)ShowMessageServiceCommand).RaiseCanExecuteChanged();
        }
    }
}
