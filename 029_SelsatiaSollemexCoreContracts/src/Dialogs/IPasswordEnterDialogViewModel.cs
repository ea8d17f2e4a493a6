/*
 * Password-entry dialog view model: the bound Name and EnteredPassword are the inputs for
 * TryAuthorizeAsync, and the dialog closes with a MessageDialogCommand.
 */
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
  /// <summary>
  /// VM for the PasswordEnterDialog
  /// </summary>
  public interface IPasswordEnterDialogViewModel : IDialogBase, IDialogViewModel<MessageDialogCommand>
  {
    string EnteredPassword { get; set; }

    string Name { get; set; }

    string HelpChapterLostPassword { get; }

    bool ShouldReplacePassword { get; }

    /// <summary>
    /// The initial computer mode
    /// </summary>
    string StartState { get; }

    /// <summary>
    /// Returns void, so callers cannot await it and must read its outcome from the view model's
    /// state or the dialog result.
    /// </summary>
    void TryAuthorizeAsync();
  }
}
