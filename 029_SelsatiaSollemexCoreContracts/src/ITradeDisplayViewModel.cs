using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Trade entry for combo boxes and tree views, with sortable children.
    /// </summary>
    public interface ITradeDisplayViewModel : IComboBoxListItem, ITreeViewItem, IPositionable, INotifyPropertyChanged
    {
        bool IsSortable { get; }
        string LocalizedName { get; }
        ITradeModel Model { get; }

        // For some reason, it's necessary to set them to public, as in to make it modifiable
        IEnumerable<ITradeDisplayViewModel> Children { get; set; }
        /// <summary>
        /// View over the children for sorting and filtering.
        /// </summary>
        ListCollectionView ChildrenCollection { get; }

        string AutomationId { get; }
        ICommand RenameCommand { get; }
    }
}
