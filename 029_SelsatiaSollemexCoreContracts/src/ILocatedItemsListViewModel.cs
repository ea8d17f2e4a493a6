using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Items;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Expandable, filterable list of located items with commands that act on the selection.
    /// </summary>
    public interface ILocatedItemsListViewModel
    {
        bool IsExpanded { get; set; }

        SelsatiaObservableCollection<ILocatedItemViewModel> Items { get; }

        ILocatedItemViewModel SelectedItem { get; set; }

        /// <summary>
        /// Open view to selected item
        /// </summary>
        /// <remarks>
        /// Bound to Enter button on the keyboard
        /// </remarks>
        ICommand OpenCommand { get; set; }

        ICommand RenameCommand { get; set; }

        ICommand DeleteCommand { get; set; }

        /// <summary>
        /// Items are compared against this through Matches.
        /// </summary>
        string FilterText { get; set; }
    }
}
