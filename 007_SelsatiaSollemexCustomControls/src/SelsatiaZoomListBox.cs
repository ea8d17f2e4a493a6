using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// List box whose item containers are always SelsatiaListBoxItem, each knowing its parent list
    /// box.
    /// </summary>
    public class SelsatiaZoomListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SelsatiaListBoxItem {ParentContainer = this};
        }

        /// <summary>
        /// Items that are already SelsatiaListBoxItem are used as they are and get no wrapping
        /// container.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SelsatiaListBoxItem;
        }
    }
}
