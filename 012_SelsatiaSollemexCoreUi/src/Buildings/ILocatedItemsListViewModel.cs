/*
 * Describes a list of located items for a view that can be expanded and filtered. It holds the
 * items, the current selection and the filter text, plus open, rename and delete commands that
 * have setters and can be replaced.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public interface ILocatedItemsListViewModel
    {
        bool IsExpanded { get; set; }
        SelsatiaObservableCollection<ILocatedItemViewModel> Items { get; }
        ILocatedItemViewModel SelectedItem { get; set; }
        ICommand OpenCommand { get; set; }
        ICommand RenameCommand { get; set; }
        ICommand DeleteCommand { get; set; }
        string FilterText { get; set; }
    }
}
