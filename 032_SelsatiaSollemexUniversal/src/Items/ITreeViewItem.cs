/*
 * Tree view item state: expanded and selected flags, plus a read-only flag saying whether the item
 * can be selected.
 */
namespace Selsatia.Sollemex.Universal.Items
{
    public interface ITreeViewItem
    {
        bool IsTreeItemExpanderExpanded { get; set; }
        bool IsTreeItemSelected { get; set; }
        bool IsSelectable { get; }
    }
}
