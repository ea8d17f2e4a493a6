/*
 * Defines one routed command, ToggleBreakpoint, owned by the Commands type, for XAML command
 * bindings to handle.
 */
using System.Windows.Input;

namespace Sollemex.LogicModule.Editor.Contracts.Internal
{
    public static class Commands
    {
        public static readonly RoutedCommand ToggleBreakpoint =new RoutedCommand("ToggleBreakpoint", typeof (Commands));
    }
}
