/*
 * Exposes a settable help link for a function, with change notification.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public interface IFunctionSidebarHelpProvider : INotifyPropertyChanged
    {
        string HelpLinkFromFunction { get; set; }
    }
}
