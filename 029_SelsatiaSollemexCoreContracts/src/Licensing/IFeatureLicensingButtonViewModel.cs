/*
 * Button state for feature licensing: visibility, warning and error flags, current and maximum
 * counts, a tooltip and an open command.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public interface IFeatureLicensingButtonViewModel
    {
        bool ShowUsageButton { get; }

        bool ShowWarning { get; }

        bool ShowError { get; }

        bool MaxCountReached { get; }

        int CurrentCount { get; }

        int CurrentMaxCount { get; }

        string ToolTipText { get; }

        ICommand OpenCommand { get; }
    }
}
