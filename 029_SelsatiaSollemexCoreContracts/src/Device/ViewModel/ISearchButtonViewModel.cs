/*
 * Search button with a command that starts discovery and settable content.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Device.ViewModel
{
    public interface ISearchButtonViewModel
    {
        ICommand StartDiscoveryCommand { get; }

        string Content { get; set; }
    }
}
