/*
 * Registers keyboard and mouse input bindings and routed command bindings on the application's
 * main window. A private list mirrors the input bindings added here, so a binding can later be
 * found and removed by its command alone. Contains checks the window's own collection, not the
 * list. Every method needs Application.Current.MainWindow to exist.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex
{
    public class ApplicationCommandService : IApplicationCommandService
    {
        /// <summary>
        /// Holds only bindings added through Add, in insertion order. Remove(ICommand) searches
        /// this list, never the window.
        /// </summary>
        private readonly List<InputBinding> list = new List<InputBinding>();

        private List<InputBinding> Commands
        {
            get { return list; }
        }

        public void Add(InputBinding command)
        {
            Application.Current.MainWindow.InputBindings.Add(command);

            list.Add(command);
        }

        public bool Contains(InputBinding command)
        {
            return Application.Current.MainWindow.InputBindings.Contains(command);
        }

        public void Remove(InputBinding command)
        {
            // A binding absent from the window is left in the list as well.
            if (Application.Current.MainWindow.InputBindings.Contains(command))
            {
                Application.Current.MainWindow.InputBindings.Remove(command);

                list.Remove(command);
            }
        }

        /// <summary>
        /// Bindings are matched by the same command instance first, then by the command's own
        /// ToString text, and only the first match is removed.
        /// </summary>
        public void Remove(ICommand command)
        {
            // The text fallback is skipped when the command's ToString is just its type name, so
            // separate instances of one type with default ToString do not match. When nothing
            // matches, null is passed on to Remove(InputBinding).
            var input = Commands.FirstOrDefault(binding => command != null && ReferenceEquals(binding.Command, command))
                ?? Commands.FirstOrDefault(binding => command != null && binding.Command != null
                    && command.ToString() != command.GetType().ToString()
                    && binding.Command.ToString().Equals(command.ToString()));

            Remove(input);
        }

        public void AddApplicationCommandBinding(RoutedUICommand routedCommand, System.Action executeMethod, System.Func<bool> canExecuteMethod)
        {
            // Executing marks the routed event handled so it stops bubbling. CanExecute calls the
            // delegate again on every WPF requery.
            var commandBinding = new CommandBinding(routedCommand, (_, e) =>
            {
                executeMethod.Invoke();

                e.Handled = true;
            }, (_, e) => e.CanExecute = canExecuteMethod.Invoke());
            
            Application.Current.MainWindow.CommandBindings.Add(commandBinding);
        }
    }
}
