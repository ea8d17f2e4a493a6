/*
 * Adds and removes application-wide input bindings, and binds a routed UI command to an execute
 * delegate and a can-execute delegate.
 */
using System;
using System.Windows.Input;

namespace Selsatia.Sollemex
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
