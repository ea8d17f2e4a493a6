/*
 * Implemented by view models that offer a command for changing their icon.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
    public interface ISupportsChangeIcon
    {
        ICommand ChangeIconCommand { get; }
    }
}
