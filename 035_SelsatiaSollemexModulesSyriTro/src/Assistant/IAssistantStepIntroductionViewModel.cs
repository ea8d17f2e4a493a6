/*
 * Describes an introduction dialog view model with a string result that shows a video source,
 * title and description; it also exposes a command and flag for help videos, and dispatchAsync
 * selects asynchronous dispatch.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface IAssistantStepIntroductionViewModel : IDialogViewModel<string>
    {
        string Source { get; }

        string Title { get; }

        string Description { get; }

        ICommand EnableHelpVideosCommand { get; set; }

        bool HelpVideosEnabled { get; }

        void ShowDialog(string videoSource, string title, string description, bool dispatchAsync);
    }
}
