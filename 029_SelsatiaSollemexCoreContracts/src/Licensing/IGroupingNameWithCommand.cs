/*
 * A grouping name shown with an optional command, its visibility flag and a tooltip.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public interface IGroupingNameWithCommand
    {
        string Name { get; }

        ICommand Command { get; }

        bool ShowCommand { get; }

        string ToolTip { get; }
    }
}
