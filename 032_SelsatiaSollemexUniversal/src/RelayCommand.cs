using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Command that runs a delegate. While something listens to CommandWasExecuted, Execute only
    /// raises that event (a view plays its animation first) and the delegate runs when
    /// ExecuteExternal is called.
    /// </summary>
    public class RelayCommand : ICommand, IDisposable
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;
        private readonly bool ignoreParameter;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null, bool ignoreParameter = false)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
            this.ignoreParameter = ignoreParameter;
        }

        public RelayCommand(Action<object> execute, bool ignoreParameter)
            : this(execute, null, ignoreParameter)
        {
        }

        public RelayCommand(Action execute)
            : this(parameter => execute())
        {
        }

        private EventHandler canExecuteChanged;

        /// <summary>
        /// Raised by RaiseCanExecuteChanged and, for the controls bound to the command, whenever WPF's command manager asks
        /// its commands again (input, focus, InvalidateRequerySuggested): the view models' can-execute predicates read plain
        /// properties that raise nothing.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Raised instead of running the delegate while it has listeners.
        /// </summary>
        public event EventHandler CommandWasExecuted;

        public bool CanExecute(object parameter)
        {
            return canExecute?.Invoke(ignoreParameter ? null : parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            var wasExecuted = CommandWasExecuted;
            if (wasExecuted != null)
            {
                wasExecuted(this, EventArgs.Empty);
                return;
            }

            ExecuteExternal(parameter);
        }

        /// <summary>
        /// Runs the delegate whether or not anything listens to CommandWasExecuted.
        /// </summary>
        public void ExecuteExternal(object parameter = null)
        {
            execute(ignoreParameter ? null : parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ClearCommandWasExecuted()
        {
            CommandWasExecuted = null;
        }

        /// <summary>
        /// Drops the CommandWasExecuted listeners, so the command no longer holds them.
        /// </summary>
        public void Dispose()
        {
            ClearCommandWasExecuted();
        }
    }
}
