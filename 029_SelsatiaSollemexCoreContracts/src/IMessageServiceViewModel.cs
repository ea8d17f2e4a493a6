/*
 * Message panel view model exposing the project check status, commands to show, validate and
 * navigate, the window-open flag and the check button text.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IMessageServiceViewModel
    {
        IProjectCheckStatus ProjectCheckStatus { get; }

        ICommand ShowMessageServiceCommand { get; }
        ICommand ValidateCommand { get; }
        ICommand NavigateCommand { get; }

        bool IsMessageWindowOpen { get; set; }
        string ProjectCheckButtonText { get; set; }
    }
}
