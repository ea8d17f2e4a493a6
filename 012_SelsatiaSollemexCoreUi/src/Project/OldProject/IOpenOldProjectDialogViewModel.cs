using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Project.OldProject
{
    /// <summary>
    /// The dialog that asks whether projects of an older version are to be opened.
    /// </summary>
    public interface IOpenOldProjectDialogViewModel : IDialogViewModel<bool>
    {
    }
}
