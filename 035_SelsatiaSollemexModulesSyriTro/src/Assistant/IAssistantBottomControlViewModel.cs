/*
 * Exposes to a view the commands for enabling the assistant and showing a help video, plus two
 * state flags.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface IAssistantBottomControlViewModel
    {
        ICommand EnableAssistantCommand { get; }

        ICommand ShowHelpVideoDialogCommand { get; }

        bool IsSyriTroEnabled { get; }

        bool IsAssistantRunning { get; }
    }
}
