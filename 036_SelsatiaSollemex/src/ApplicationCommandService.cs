/*
 * Registers input bindings on the main window and mirrors each one in a private list, so a binding
 * can later be found by key combination or removed by its command. Add and Remove(InputBinding)
 * change both places together, and Remove(ICommand) resolves a binding from the list first. Routed
 * command bindings go straight onto the main window and are not tracked in the list.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Input;

	public class ApplicationCommandService : IApplicationCommandService
	{
		private readonly List<InputBinding> list = new List<InputBinding>();

		private List<InputBinding> Commands
		{
			get
			{
				return list;
			}
		}

		public void Add(InputBinding command)
		{
			Application.Current.MainWindow.InputBindings.Add(command);
			list.Add(command);
		}

		/// <summary>
		/// A KeyBinding counts as present when any tracked KeyBinding has the same Key and
		/// Modifiers, e.g. a new Ctrl+S instance matches a registered Ctrl+S. Otherwise, and for
		/// other binding types, the main window's collection decides.
		/// </summary>
		public bool Contains(InputBinding command)
		{
			if (command is KeyBinding)
			{
				var comb = command as KeyBinding;

				foreach (var contained in list)
				{
					if (contained is KeyBinding)
					{
						if (comb.Key == ((KeyBinding)contained).Key)
						{
							if (comb.Modifiers.Equals(((KeyBinding)contained).Modifiers))
							{
								return true;
							}
						}
					}
				}
			}

			return Application.Current.MainWindow.InputBindings.Contains(command);
		}

		public void Remove(InputBinding command)
		{
			// A binding is removed from the list only if the main window currently holds it, which
			// keeps the two in step.
			if (Application.Current.MainWindow.InputBindings.Contains(command))
			{
				Application.Current.MainWindow.InputBindings.Remove(command);
				list.Remove(command);
			}
		}

	    public void Remove(ICommand command)
	    {
	        // Matches the same command instance first, then commands whose own ToString output
	        // matches. If nothing matches, null is passed on and nothing is removed.
	        var rmCommand = Commands.FirstOrDefault(rmCmd => command != null && ReferenceEquals(rmCmd.Command, command))
	            ?? Commands.FirstOrDefault(rmCmd => command != null && rmCmd.Command != null
	                && command.ToString() != command.GetType().ToString()
	                && rmCmd.Command.ToString().Equals(command.ToString()));

	        Remove(rmCommand);
	    }

        public void AddApplicationCommandBinding(RoutedUICommand routedCommand, Action executeMethod, Func<bool> canExecuteMethod)
		{
			// Marking the execute event handled stops it from routing further; canExecuteMethod is
			// asked each time WPF requeries the command.
			var executeHandler = new ExecutedRoutedEventHandler(
				(sender, e) =>
				{
					executeMethod.Invoke();
					e.Handled = true;
				});

			var canExecuteHandler = new CanExecuteRoutedEventHandler(
				(sender, e) =>
				{
					e.CanExecute = canExecuteMethod.Invoke();
				});

			var routedCommandBinding = new CommandBinding(
				routedCommand,
				executeHandler,
				canExecuteHandler);

			Application.Current.MainWindow.CommandBindings.Add(routedCommandBinding);
		}
	}
}
