/*
 * Project type selection view model exposing a single select command.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public interface ISelectProjectTypeViewModel
    {
        ICommand SelectSystemCommand { get; }
    }
}
