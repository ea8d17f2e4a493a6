/*
 * Declares the single routed command DataPointSelected, owned by Commands, for WPF command
 * bindings.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public static class Commands
    {
        public static readonly RoutedCommand DataPointSelected = new RoutedCommand("DataPointSelected", typeof (Commands));
    }
}
