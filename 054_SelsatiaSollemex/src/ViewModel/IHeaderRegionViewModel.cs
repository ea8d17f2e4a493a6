/*
 * Header region state: the tool name, a command that opens help, and an open-project flag.
 */
using System.Windows.Input;


namespace Selsatia.Sollemex.ViewModel
{
    public interface IHeaderRegionViewModel
    {
        string ToolName { get; }
        ICommand OpenHelpCommand { get; }
        bool IsProjectOpen { get; }

    }
}
