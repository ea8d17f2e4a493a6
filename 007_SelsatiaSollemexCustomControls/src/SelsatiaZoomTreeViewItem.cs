/*
 * On a left mouse press, selects the child tree item under the pointer during the preview phase,
 * before the bubbling mouse handling that TreeViewItem does. The event is never marked handled.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.Interactivity;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaZoomTreeViewItem : TreeViewItem
    {
        public SelsatiaZoomTreeViewItem()
        {
            PreviewMouseLeftButtonDown += SelsatiaTreeViewPreviewMouseLeftButtonDown;
        }

        private void SelsatiaTreeViewPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var childTppes = this.GetVisualChildren<TreeViewItem>().ToList();

            // A press that lands directly on a WrapPanel with no child under the pointer clears
            // the selection of every child.
            if (e.OriginalSource is WrapPanel)
            {
                if (!childTppes.Any(item => item.IsMouseOver))
                    foreach (var treeViewItem in childTppes)
                        treeViewItem.IsSelected = false;
                return;
            }
            
            // In the item named innerChildCollection, only a child directly under the pointer
            // counts. Elsewhere the first child that contains the pointer is selected.
            if (Name == "innerChildCollection")
            {
                if (childTppes.FirstOrDefault(i => i.IsMouseDirectlyOver) != null)
                    childTppes.FirstOrDefault(i => i.IsMouseDirectlyOver).IsSelected = true;
                return;
            }

            if (childTppes.FirstOrDefault(i => i.IsMouseOver) != null)
                childTppes.FirstOrDefault(i => i.IsMouseOver).IsSelected = true;
        }
    }
}
