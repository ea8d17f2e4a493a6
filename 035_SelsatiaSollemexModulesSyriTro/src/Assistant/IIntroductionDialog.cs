/*
 * Shows a step's introduction dialog, which showDialogExplicit can force (default false), or a
 * final hint.
 */
using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal interface IIntroductionDialog
    {
        void Show(IAssistantStep step, bool showDialogExplicit = false);

        void ShowFinalHint();
    }
}
