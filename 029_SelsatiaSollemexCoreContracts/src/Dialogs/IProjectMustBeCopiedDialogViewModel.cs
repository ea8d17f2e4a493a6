/*
 * Dialog view model offering a Copy command, with plain and highlighted content texts and a string
 * dialog result.
 */
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
  public interface IProjectMustBeCopiedDialogViewModel : IDialogViewModel<string>
  {
    ICommand Copy { get; }
    string Content { get; }
    string ContentHighlighted { get; }
  }
}
