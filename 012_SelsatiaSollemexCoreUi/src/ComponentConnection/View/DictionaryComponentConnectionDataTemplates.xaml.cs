/*
 * Code-behind for a resource dictionary whose templates raise GotFocus; the handler walks up the
 * visual tree from the focused element and selects the enclosing tree view item, so focusing a
 * control inside a row also selects that row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.View
{
    public partial class DictionaryComponentConnectionDataTemplates : ResourceDictionary
    {
        public DictionaryComponentConnectionDataTemplates()
        {
            InitializeComponent();
        }

        private void GotFocus(object sender, RoutedEventArgs e)
        {
            // find parent treeviewitem and select it
            DependencyObject checkBoxParent = VisualTreeHelper.GetParent((UIElement)sender);

            // The loop stops at the first TreeViewItem ancestor, or at null once the visual tree
            // runs out.
            while (!(checkBoxParent is TreeViewItem))
            {
                if (checkBoxParent != null)
                {
                    checkBoxParent = VisualTreeHelper.GetParent(checkBoxParent);
                    continue;
                }

                break;
            }

            TreeViewItem gtvi = (TreeViewItem)checkBoxParent;
            // The type check is false for null, so focus outside any tree view item changes
            // nothing; an item that is already selected is not set again.
            if (gtvi is TreeViewItem &&
                gtvi.IsSelected == false)
            {
                gtvi.IsSelected = true;
            }
        }
    }
}
