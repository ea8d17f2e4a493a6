using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// A button of a message dialog: running it performs its action with itself as argument and
    /// then raises ActionExecuted, which the dialog uses to close with this command as result.
    /// </summary>
    public class MessageDialogCommand : ICommand
    {
        private readonly Action<MessageDialogCommand> action;

        public MessageDialogCommand(Action<MessageDialogCommand> action = null, string label = null, bool isDefault = false, string automationId = null)
        {
            this.action = action;
            Label = label;
            IsDefault = isDefault;
            AutomationId = automationId;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public event EventHandler ActionExecuted;

        public string Label { get; }

        public bool IsDefault { get; }

        public string AutomationId { get; }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            action?.Invoke(this);
            ActionExecuted?.Invoke(this, EventArgs.Empty);
        }
    }
}
