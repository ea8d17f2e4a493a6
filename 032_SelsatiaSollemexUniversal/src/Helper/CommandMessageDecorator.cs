using System;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Wraps a command: runs it, then the optional follow-up action, and gives the message to show
    /// while the command cannot run.
    /// </summary>
    public class CommandMessageDecorator : ICommandMessageDecorator
    {
        private readonly ICommand command;
        private readonly Func<string> message;
        private readonly Action afterExecute;

        public CommandMessageDecorator(ICommand command, Func<string> message)
            : this(command, message, null)
        {
        }

        public CommandMessageDecorator(ICommand command, Func<string> message, Action afterExecute)
        {
            this.command = command ?? throw new ArgumentNullException(nameof(command));
            this.message = message;
            this.afterExecute = afterExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { command.CanExecuteChanged += value; }
            remove { command.CanExecuteChanged -= value; }
        }

        public string Message => command.CanExecute(null) ? string.Empty : message?.Invoke() ?? string.Empty;

        public bool CanExecute(object parameter)
        {
            return command.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            command.Execute(parameter);
            afterExecute?.Invoke();
        }
    }
}
