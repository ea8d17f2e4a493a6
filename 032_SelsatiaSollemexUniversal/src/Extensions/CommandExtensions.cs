using System.Windows.Input;

namespace Selsatia.Sollemex.Universal.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="ICommand"/> whose commands take no parameter.
    /// </summary>
    public static class CommandExtensions
    {
        /// <summary>
        /// Runs the command without a parameter.
        /// </summary>
        public static void Execute(this ICommand command) => command.Execute(null);

        /// <summary>
        /// Whether the command can run without a parameter.
        /// </summary>
        public static bool CanExecute(this ICommand command) => command.CanExecute(null);

        /// <summary>
        /// Has the command's CanExecute asked again: a RelayCommand raises its own event, any other command is left to the
        /// command manager.
        /// </summary>
        public static void RaiseCanExecuteChanged(this ICommand command)
        {
            if (command is RelayCommand relayCommand)
                relayCommand.RaiseCanExecuteChanged();
            else
                CommandManager.InvalidateRequerySuggested();
        }
    }
}
