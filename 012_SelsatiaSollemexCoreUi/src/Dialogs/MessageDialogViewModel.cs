/*
 * A view model for a message dialog that holds a title, a content text and a list of command
 * buttons, and closes the dialog with whichever command the user triggers. Each command put into
 * Commands is hooked to its ActionExecuted event, and the command that raises it becomes the
 * dialog result through Close. ShowDialogAsync hands the view model to the dialog service and
 * returns a task of the chosen command. Show passes it to the service's synchronous ShowDialog
 * call. The collection and its subscription are set up only by the constructor that takes a dialog
 * service.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Threading.Tasks;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal;

    public class MessageDialogViewModel : DialogViewModelBase<MessageDialogCommand>, IMessageDialogViewModel
    {
        private string content;

        private string title;

        public MessageDialogViewModel()
        {
        }

        public MessageDialogViewModel(IDialogService dialogService)
        {
            this.DialogService = dialogService;
            // ViewName and AutomationId both start as the name of MessageDialogWindow.
            // AutomationId can be overwritten afterwards through its setter.
            this.ViewName = nameof(MessageDialogWindow);
            this.Commands = new ObservableCollection<MessageDialogCommand>();
            // The handler is attached before any command exists, so every command added later is
            // wired to close the dialog. This holds whether it comes through AddCommand or a
            // direct Commands.Add.
            this.Commands.CollectionChanged += this.CommandsCollectionChanged;
            this.ShowErrorIcon = false;
            this.HideHeaderIcons = false;
            this.AutomationId = nameof(MessageDialogWindow);
        }

        public ObservableCollection<MessageDialogCommand> Commands { get; }

        public bool ShowErrorIcon { get; set; }

        public string HelpChapter { get; set; }

        public string AutomationId { get; set; }

        public bool HideHeaderIcons { get; set; }

        public string Content
        {
            get => this.content;
            set
            {
                // An equal value returns early, so repeating an assignment raises no
                // PropertyChanged. String == compares by value, so equal text held in a different
                // instance is also skipped.
                if (value == this.content)
                {
                    return;
                }

                this.content = value;
                this.RaisePropertyChanged(nameof(this.Content));
            }
        }

        public string Title
        {
            get => this.title;
            set
            {
                if (value == this.title)
                {
                    return;
                }

                this.title = value;
                this.RaisePropertyChanged(nameof(this.Title));
            }
        }

        protected IDialogService DialogService { get; }

        public virtual Task<MessageDialogCommand> ShowDialogAsync()
        {
            return this.DialogService.ShowDialogAsync(this);
        }

        public void Show()
        {
            this.DialogService.ShowDialog(this);
        }

        /// <summary>
        /// Wraps the arguments in a new MessageDialogCommand. Adding it fires
        /// CommandsCollectionChanged, which subscribes the dialog to that command.
        /// </summary>
        public void AddCommand(Action<MessageDialogCommand> action, string label, bool isDefault, string automationId)
        {
            this.Commands.Add(new MessageDialogCommand(action, label, isDefault, automationId));
        }

        private void CommandsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Commands leaving the collection are unhooked first, so a removed button can no
            // longer set the result.
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    var command = (MessageDialogCommand)item;
                    command.ActionExecuted -= this.SetResult;
                }
            }

            if (e.NewItems == null)
            {
                return;
            }

            foreach (var item in e.NewItems)
            {
                var command = (MessageDialogCommand)item;
                command.ActionExecuted += this.SetResult;
            }
        }

        /// <summary>
        /// The sender is the command that fired, so the dialog result is exactly that command
        /// instance.
        /// </summary>
        private void SetResult(object sender, EventArgs e)
        {
            var messageDialogCommand = (MessageDialogCommand)sender;
            this.Close(messageDialogCommand);
        }

        /// <summary>
        /// The explicit IDialogBase.Close forwards to the inherited Close, so callers holding the
        /// interface reach the same closing path as SetResult.
        /// </summary>
        void IDialogBase.Close(MessageDialogCommand result)
        {
            this.Close(result);
        }
    }
}
