/*
 * Keeps input and command bindings on the application's main window and mirrors the input bindings
 * it adds in a private list. Contains checks key gestures against that list before the window, and
 * both Remove overloads drop a binding from window and list together. Every method reads
 * Application.Current.MainWindow, which must already exist.
 */
namespace Selsatia.Sollemex
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Selsatia.Sollemex.Universal.DependencyInjection;

    /// <summary>
    ///     A service providing methods to add, remove and check the existence of <see cref="InputBinding" /> and
    ///     <see cref="ICommand" /> in the main window.
    /// </summary>
    [Module]
    public class ApplicationCommandService : IApplicationCommandService
    {
        /// <summary>
        /// Holds only bindings added through Add; bindings put on the window elsewhere are not
        /// tracked.
        /// </summary>
        private readonly List<InputBinding> list = new List<InputBinding>();

        private List<InputBinding> Commands => this.list;

        /// <inheritdoc />
        public void Add(InputBinding command)
        {
            Application.Current.MainWindow.InputBindings.Add(command);
            this.list.Add(command);
        }

        /// <inheritdoc />
        public bool Contains(InputBinding command)
        {
            // Any tracked binding with the same key and modifiers counts as present, even a
            // different instance: a new Ctrl+S binding matches a tracked Ctrl+S one.
            if (command is KeyBinding key)
            {
                foreach (var cmd in this.list)
                {
                    if (cmd is KeyBinding keyBinding)
                    {
                        if (key.Key == keyBinding.Key)
                        {
                            if (key.Modifiers.Equals(keyBinding.Modifiers))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Non-key bindings and untracked gestures fall back to the window's own collection.
            return Application.Current.MainWindow.InputBindings.Contains(command);
        }

        /// <inheritdoc />
        public void Remove(InputBinding command)
        {
            // A binding still in the list but no longer on the window stays in the list.
            if (Application.Current.MainWindow.InputBindings.Contains(command))
            {
                Application.Current.MainWindow.InputBindings.Remove(command);
                this.list.Remove(command);
            }
        }

        /// <inheritdoc />
        public void Remove(ICommand command)
        {
            // Matching takes the same command instance first, then commands whose own ToString
            // text matches, and only the first match is removed. A null command is never matched.
            var rmCmd = this.Commands.FirstOrDefault(rm => command != null && ReferenceEquals(rm.Command, command))
                ?? this.Commands.FirstOrDefault(rm => command != null && rm.Command != null
                    && command.ToString() != command.GetType().ToString()
                    && rm.Command.ToString().Equals(command.ToString()));
            // When nothing matches, rmCmd is null and is still passed to the other overload.
            this.Remove(rmCmd);
        }

        /// <inheritdoc />
        public void AddApplicationCommandBinding(RoutedUICommand routedCommand, System.Action executeMethod, System.Func<bool> canExecuteMethod)
        {
            var binding = new CommandBinding(
                    routedCommand,
                    (sender, e) =>
                        {
                            executeMethod();
                            // Marking the event handled stops the routed command from travelling
                            // further.
                            e.Handled = true;
                        },
                    (sender, e) => { e.CanExecute = canExecuteMethod(); });

            // This binding is not added to the tracked list, so neither Remove overload takes it
            // off.
            Application.Current.MainWindow.CommandBindings.Add(binding);
        }
    }
}
