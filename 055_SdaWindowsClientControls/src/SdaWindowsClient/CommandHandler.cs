using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace SdaWindowsClient
{
    /// <summary>
    /// A command whose CanExecute is asked again whenever the source raises PropertyChanged for
    /// one of the given property names.
    /// </summary>
    public class CommandHandler : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public CommandHandler(Action execute, Func<bool> canExecute, INotifyPropertyChanged source, string[] propertyNames)
        {
            _execute = execute;
            _canExecute = canExecute;
            source.PropertyChanged += (sender, e) =>
            {
                if (propertyNames.Contains(e.PropertyName))
                {
                    CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                }
            };
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
