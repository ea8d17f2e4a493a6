/*
 * Describes a structure item and view model with an edit mode, entered by BeginEdit and left by
 * EndEdit, plus a save command.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.Windows.Input;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    public interface ITreeItem : IStructureItem, IViewModel
    {
        bool IsInEditMode { get; }

        ICommand SaveCommand { get; }

        void BeginEdit();

        void EndEdit();
    }
}
