/*
 * Serves as both drag source and drop target for menu tree items and passes the actual move or
 * reorder to MenuItemManipulationService. The item it stands for is set through DragDropItem, and
 * CreateTransferObject hands out this same handler, so during a drop the dragged handler's
 * MenuItem is compared with this handler's MenuItem. CanDrop allows a Move when both items share a
 * parent, or when a channel outside any trade is dropped where a channel may live; ExecuteDrop
 * then carries it out.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Types.DragDrop;

using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Operations;

namespace Sollemex.VisuModule.Editor.Preview
{
    public class MenuItemDragDropHandler : IDragDropInfo, IDragSource, IDropTarget, ITransferObject, ISerializable
    {
        private readonly MenuItemManipulationService menuItemManipulationService;

        public MenuItemDragDropHandler(IVisualizationEditorService visualizationEditorService)
        {
            this.menuItemManipulationService = new MenuItemManipulationService(visualizationEditorService);
        }

        /// <summary>
        /// Must be set before the other members are used; a value that is not a MenuItem throws
        /// InvalidCastException.
        /// </summary>
        public object DragDropItem
        {
            set { this.MenuItem = (MenuItem)value; }
        }

        public string DragDropMessage
        {
            get { return this.MenuItem.Name; }
        }

        public string Name { get; private set; }

        private MenuItem MenuItem { get; set; }

        /// <summary>
        /// Holds the same container types as the list kept by MenuItemManipulationService.
        /// </summary>
        public static readonly MenuItemTypes[] AllowedChannelContainers = new[] { MenuItemTypes.Room, MenuItemTypes.Folder };

        public static bool CanDropChannelHere(MenuItem targetMenuItem)
        {
            // A room or folder accepts a channel, and so does any item whose parent is one, so a
            // drop onto a channel inside a room counts as a drop into that room; neither the
            // target nor any of its ancestors may be a trade.
            if ((AllowedChannelContainers.Contains(targetMenuItem.MenuItemType) || CanParentContainChannel(targetMenuItem))
                && targetMenuItem.IsTrade == false
                && targetMenuItem.IsInsideOfATrade == false)
            {
                return true;
            }
            return false;
        }

        public static MenuItem GetTargetContainer(MenuItem targetMenuItem)
        {
            return MenuItemManipulationService.GetTargetContainer(targetMenuItem);
        }

        public static bool CanMoveMenuItem(MenuItem menuItem)
        {
            return menuItem.IsChannel && !menuItem.IsInsideOfATrade;
        }

        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            var sourceDragDrop = operationRequest.DragItem as MenuItemDragDropHandler;
            if (sourceDragDrop != null)
            {
                MenuItem sourceMenuItem = sourceDragDrop.MenuItem;
                if (sourceMenuItem != null)
                {
                    // Siblings always get Move, so any two items with the same parent can be
                    // reordered, whatever their type.
                    if (sourceMenuItem.Parent == this.MenuItem.Parent)
                    {
                        return DragDropOperations.Move;
                    }

                    if (CanMoveMenuItem(sourceMenuItem)
                        && CanDropChannelHere(MenuItem))
                    {
                        return DragDropOperations.Move;
                    }
                }
            }

            return DragDropOperations.None;
        }

        public Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            // Only Move requests do anything; the work runs synchronously and an already completed
            // task is returned.
            switch (operation.Request)
            {
                case DragDropOperations.Move:
                    var sourceDragDrop = operation.DragItem as MenuItemDragDropHandler;
                    if (sourceDragDrop != null)
                    {
                        MenuItem sourceMenuItem = sourceDragDrop.MenuItem;
                        if (sourceMenuItem != null)
                        {
                            this.menuItemManipulationService.MoveOrReorderMenuItem(sourceMenuItem, this.MenuItem);
                        }
                    }

                    break;
            }

            return Task.CompletedTask;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the menu item is written, under the key "MenuItem".
            info.AddValue("MenuItem", this.MenuItem);
        }

        ITransferObject IDragSource.CreateTransferObject()
        {
            return this;
        }

        private static bool CanParentContainChannel(MenuItem targetMenuItem)
        {
            return MenuItemManipulationService.CanParentContainChannel(targetMenuItem);
        }
    }
}
