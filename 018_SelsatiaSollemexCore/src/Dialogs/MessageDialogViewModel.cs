/*
 * View model for a generic message dialog, with a title, content text and a collection of commands
 * shown as buttons. Showing it passes the view model to the dialog service and returns that call's
 * task. Changes to Commands are watched so that each added command's ActionExecuted event is
 * handled and each removed one is detached. When any attached command fires, the dialog closes
 * through the base class with that command as the result.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal;
using Microsoft.Practices.Prism.Commands;

namespace Selsatia.Sollemex.Core.Dialogs
{
    public class MessageDialogViewModel : DialogViewModelBase<MessageDialogCommand>, IDialogBase
    {
        private readonly IDialogService dialogService;
        private string content;
        private string title;

        public MessageDialogViewModel(IDialogService dialogService)
        {
            this.dialogService = dialogService;
            base.ViewName = "MessageDialogWindow";
            Commands = new ObservableCollection<MessageDialogCommand>();
            // The handler is attached before any command is added, so commands added by subclass
            // constructors are also wired up.
            Commands.CollectionChanged += CommandsCollectionChanged;
        }

        public ObservableCollection<MessageDialogCommand> Commands { get; private set; }

        public string Content
        {
            get
            {
                return content;
            }

            set
            {
                // Assigning an unchanged value raises no property change notification.
                if (value == content)
                {
                    return;
                }
                content = value;
                RaisePropertyChanged(() => Content);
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
                if (value == title)
                {
                    return;
                }
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public virtual Task<MessageDialogCommand> ShowDialogAsync()
        {
            return dialogService.ShowDialogAsync(this);
        }

        private void CommandsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Detaching removed commands stops a command that is no longer in the list from
            // closing the dialog.
            if (e.OldItems != null)
            {
                foreach (MessageDialogCommand item in e.OldItems)
                {
                    item.ActionExecuted -= SetResult;
                }
            }

            if (e.NewItems != null)
            {
                foreach (MessageDialogCommand item in e.NewItems)
                {
                    item.ActionExecuted += SetResult;
                }
            }
        }

        private void SetResult(object sender, EventArgs e)
        {
            // The event must be raised by the command itself; any other sender type throws
            // InvalidCastException here.
            var dialogCommand = (MessageDialogCommand) sender;
            base.Close(dialogCommand);
        }

        /// <summary>
        /// Lets callers holding only IDialogBase close the dialog with a chosen command, using the
        /// same path as a fired command.
        /// </summary>
        void IDialogBase.Close(MessageDialogCommand dialogCommand)
        {
            base.Close(dialogCommand);
        }
    }
}
