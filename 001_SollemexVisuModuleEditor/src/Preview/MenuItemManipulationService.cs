/*
 * Carries out the tree edits behind drag and drop and paste, then hands the added and removed
 * items to the visualization editor service to be saved. GetTargetContainer and
 * CanParentContainChannel decide which room or folder receives a channel. After a move or paste,
 * the trades under the root are refreshed, and their additions and removals are saved together
 * with the edited item.
 */
using System.Linq;
using System.Collections.Generic;

using Selsatia.Sollemex.Universal.Interfaces;

using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Operations;

namespace Sollemex.VisuModule.Editor.Preview
{
    public class MenuItemManipulationService
    {
        private readonly IVisualizationEditorService visualizationEditorService;

        private static readonly IList<MenuItemTypes> AllowedChannelContainers = new List<MenuItemTypes> { MenuItemTypes.Room, MenuItemTypes.Folder };

        public MenuItemManipulationService(IVisualizationEditorService visualizationEditorService)
        {
            this.visualizationEditorService = visualizationEditorService;
        }

        /// <summary>
        /// A Room or Folder target is used as it is; otherwise the target's parent is used when
        /// that parent is a Room or Folder. For example, a channel inside a room resolves to the
        /// room, while an item whose parent is neither throws ArgumentException.
        /// </summary>
        public static MenuItem GetTargetContainer(MenuItem targetMenuItem)
        {
            var target = targetMenuItem;
            if (!AllowedChannelContainers.Contains(targetMenuItem.MenuItemType))
            {
                if (CanParentContainChannel(targetMenuItem))
                {
                    target = targetMenuItem.Parent;
                }
                else
                {
                    throw new System.ArgumentException(string.Format("{0} is not valid drop/move target", targetMenuItem.Name));
                }
            }

            return target;
        }

        public static bool CanParentContainChannel(MenuItem targetMenuItem)
        {
            return targetMenuItem.Parent != null 
                && AllowedChannelContainers.Contains(targetMenuItem.Parent.MenuItemType);
        }

        public void MoveOrReorderMenuItem(MenuItem menuItem, MenuItem targetParentMenuItem)
        {
            // Different parents mean a move into another container; the same parent means a
            // reorder among siblings.
            if (menuItem.Parent != targetParentMenuItem.Parent)
            {
                var parentMenuItem = GetTargetContainer(targetParentMenuItem);

                // The clone is taken before removal, so the removed list records the item as it
                // was in its old place.
                var removedItem = MenuItemService.CloneMenuItem(menuItem);
                menuItem.Parent.RemoveChild(menuItem);
                menuItem.UserModified = true;
                parentMenuItem.AppendChild(menuItem);

                // Refreshing trades from the root can add or remove items elsewhere in the tree,
                // and those changes are saved in the same call.
                var updateResult = MenuItemService.RefreshTrades(menuItem.Root);

                var added = updateResult.Added.Concat(new[] { menuItem }).ToList();
                var removed = updateResult.Removed.Concat(new[] { removedItem }).ToList();

                this.visualizationEditorService.SaveMenuElementItems(null, added, removed, VisualizationEditorService.Operation.Move);
            }
            else
            {
                // The item takes the position of the item it was dropped on, and then all siblings
                // are saved because their indices shift.
                menuItem.SetIndex(targetParentMenuItem.Index);
                this.visualizationEditorService.SaveMenuElementItem(menuItem.Parent.Children, false);
            }
        }

        public void PasteMenuItem(MenuItem source, MenuItem target)
        {
            var copy = MenuItemService.CopyMenuItem(source);
            copy.UserModified = true;

            // The copy goes straight into the target; no container is resolved first.
            target.AppendChild(copy);

            var updateResult = MenuItemService.RefreshTrades(target.Root);

            var added = updateResult.Added.Concat(new[] { copy }).ToList();

            this.visualizationEditorService.SaveMenuElementItems(null, added, updateResult.Removed, VisualizationEditorService.Operation.Copy);
        }
    }
}
