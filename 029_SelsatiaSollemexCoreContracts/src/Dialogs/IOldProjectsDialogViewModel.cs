using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
  /// <summary>
  /// Dialog for old projects
  /// </summary>
  public interface IOldProjectsDialogViewModel : IDialogViewModel<string>
  {
    /// <summary>
    /// Shows the dialog only when there are old projects to handle.
    /// </summary>
    Task ShowIfNecessary();
  }
}
