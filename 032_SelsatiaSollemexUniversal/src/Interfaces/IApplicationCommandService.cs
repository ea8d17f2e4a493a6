/*
 * Registers and removes application-wide input bindings, removable by binding or by command, and
 * binds a RoutedUICommand to execute and can-execute delegates.
 */
using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IApplicationCommandService
    {
        void Add(InputBinding command);

        bool Contains(InputBinding command);

        void Remove(InputBinding command);

        void Remove(ICommand command);

        void AddApplicationCommandBinding(RoutedUICommand routedCommand, Action executeMethod, Func<bool> canExecuteMethod);
    }
}
