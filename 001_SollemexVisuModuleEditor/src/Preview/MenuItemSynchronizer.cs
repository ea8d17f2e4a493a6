/*
 * Reconciles a stored menu tree with a menu structure freshly generated from the project, editing
 * the stored tree in place and saving it to the profile named "default profile" only when
 * something changed. Apply builds the fresh tree and compares both trees by each item's
 * AssociationTargetId. Items whose target is gone or whose parent changed are removed, missing
 * targets are grafted in, trades are refreshed and empty ones dropped, and paths are copied from
 * the fresh items. Only structure levels, building parts or rooms, and channels take part in the
 * add and remove steps, and user-modified items and their channels are kept where the code allows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Operations;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Preview
{
    public class MenuItemSynchronizer : IMenuItemSynchronizer
    {
        private readonly IVisualizationEditorService visualizationEditorService;

        public MenuItemSynchronizer(IVisualizationEditorService visualizationEditorService)
        {
            this.visualizationEditorService = visualizationEditorService;
        }

        /// <summary>
        /// The order matters. Removal runs before appending, so an item whose parent changed is
        /// first detached and then re-added under its new parent. Trades are refreshed only after
        /// both steps, and paths are synced last over the whole tree, trades included.
        /// </summary>
        public void Apply(IProjectModel project, MenuItem menuItem)
        {
            var menuItemService = new MenuItemService();
            MenuItem newMenuItems = menuItemService.CreateMenuStructure(project);
            var itemsWithoutTrade = GetItemsToConsider(menuItem);

            var floorsInNewMenuItems = GetItemsToConsider(newMenuItems);
            var removedItems = RemoveDeletedItems(floorsInNewMenuItems, itemsWithoutTrade);
            // The considered items are read again because removal detached some of them. With the
            // stale list, a moved item's association would still count as present, and the item
            // would not be re-added.
            itemsWithoutTrade = GetItemsToConsider(menuItem);
            var addedItems = AppendMissingItems(floorsInNewMenuItems, itemsWithoutTrade, menuItem);
            MenuItemService.RefreshTrades(menuItem);
            var removedEmptyTrades = RemoveEmptyTrades(menuItem);
            var updatedItems = UpdatePath(menuItem.Flatten().ToList(), floorsInNewMenuItems);
            bool anythingChanged = addedItems.Concat(removedItems).Concat(removedEmptyTrades).Concat(updatedItems).Any();

            if (!anythingChanged) return;

            // First throws InvalidOperationException when no profile has exactly this name.
            var defaultProfile = visualizationEditorService.GetProfiles().First(profile => profile.Name == "default profile");

            visualizationEditorService.UpdateMenuElementItems(defaultProfile, menuItem);
        }

        /// <summary>
        /// For each existing item, takes the first fresh item with the same AssociationTargetId and
        /// copies its Path when it differs, returning only the items it changed. Items with no
        /// fresh counterpart keep their path. Example: existing Path "B1/F2" against fresh "B1/F3"
        /// becomes "B1/F3" and is reported.
        /// </summary>
        private static IEnumerable<MenuItem> UpdatePath(IEnumerable<MenuItem> allExistingItems, IEnumerable<MenuItem> allNewItems)
        {
            var updatedItems = new List<MenuItem>();
            var itemsByAssociations = allNewItems.ToLookup(item => item.AssociationTargetId);
            foreach (var existingItem in allExistingItems)
            {
                var newItemsForExisting = itemsByAssociations[existingItem.AssociationTargetId];
                var firstMenuItemInNewItems = newItemsForExisting.FirstOrDefault();
                if (firstMenuItemInNewItems == null || existingItem.Path == firstMenuItemInNewItems.Path) continue;

                existingItem.Path = firstMenuItemInNewItems.Path;
                updatedItems.Add(existingItem);
            }
            return updatedItems;
        }

        private static IEnumerable<MenuItem> RemoveEmptyTrades(MenuItem rooItem)
        {
            // The empty trades are listed before any is detached, so the flattened tree is not
            // enumerated while it changes.
            var emptyTrades = rooItem.Flatten().Where(IsEmptyTrade).ToList();

            foreach (var trade in emptyTrades)
            {
                trade.Parent.RemoveChild(trade);
            }

            return emptyTrades;
        }

        /// <summary>
        /// A trade is empty when none of its children has children of its own, which includes a
        /// trade with no children at all. For example, a trade holding two rooms with no entries is
        /// empty.
        /// </summary>
        private static bool IsEmptyTrade(MenuItem item)
        {
            if (!item.IsTrade)
                return false;

            return !item.Children.Any(room => room.Children.Any());
        }

        private static List<MenuItem> GetItemsToConsider(MenuItem menuStructure)
        {
            return menuStructure.GetAllExceptTrades()
                .Where(item => item.MenuItemType == MenuItemTypes.StructureLevel
                               || item.IsBuildingPartOrRoom
                               || item.IsChannel)
                .ToList();
        }

        /// <summary>
        /// Selects fresh items whose association has no match among the existing items and grafts
        /// them into the stored tree. The returned list holds every selected item.
        /// </summary>
        private static IEnumerable<MenuItem> AppendMissingItems(IEnumerable<MenuItem> allNewItems,
            IEnumerable<MenuItem> allExistingItems,
            MenuItem rootItem)
        {
            var existingByAssociationIds = allExistingItems.ToLookup(item => item.AssociationTargetId);
            var itemsToAdd = allNewItems.Where(newItem => !existingByAssociationIds.Contains(newItem.AssociationTargetId))
                .ToList();

            // Fresh items flagged as deleted are dropped, so items that RemoveDeletedItems just
            // took out are not brought back.
            itemsToAdd = itemsToAdd.Where(item => !item.HasAssociationBeenDeleted).ToList();
            foreach (var itemToAdd in itemsToAdd)
            {
                // Each item is attached under the existing item that matches its parent's
                // association. If there is no such parent, only structure levels fall back to the
                // root; anything else is dropped, yet it is still reported as added.
                // An item whose parent is added as well already travels with that parent's subtree.
                if (itemsToAdd.Contains(itemToAdd.Parent)) continue;

                // The parent is found by association among the existing items, because a fresh
                // item's Parent belongs to the fresh tree.
                var menuItem = existingByAssociationIds[itemToAdd.Parent.AssociationTargetId]
                    .FirstOrDefault();

                if (menuItem == null && itemToAdd.MenuItemType == MenuItemTypes.StructureLevel)
                {
                    menuItem = rootItem;
                }

                if (menuItem != null)
                {
                    menuItem.AppendChild(itemToAdd);
                }
            }

            return itemsToAdd;
        }

        /// <summary>
        /// Removes every zombie plus every existing item flagged HasAssociationBeenDeleted. It
        /// returns the distinct Parent values of those items, read after removal.
        /// </summary>
        private static IEnumerable<MenuItem> RemoveDeletedItems(
            IEnumerable<MenuItem> allNewItems,
            IEnumerable<MenuItem> allExistingItems)
        {
            allExistingItems = allExistingItems.ToList();
            var newItemsByAssociationIds = allNewItems.ToLookup(item => item.AssociationTargetId);

            var zombies = GetZombies(allExistingItems.ToList(), newItemsByAssociationIds).ToList();

            zombies =
                zombies.Concat(allExistingItems.Where(item1 => item1.HasAssociationBeenDeleted)).ToList();
                // Zombies are the items that needs to be removed. Added manually delete item to the same list
            foreach (var zombie in zombies)
            {
                var parent = zombie.Parent;
                // User-modified children are moved into the matching fresh item, so they return
                // when that item is appended later. For example, a room detached because its floor
                // changed brings its user-modified channels along under the new floor.
                RemoveFromZombieIfUserModifiedChannels(allNewItems, zombie);
                parent.RemoveChild(zombie);
            }

            return zombies.Select(item => item.Parent).Distinct().ToList();
        }

        /// <summary>
        /// This method is used to keep all the channels in a zombie after they are being deleted.
        /// That is, if a zombie has manually created channels they are not removed on deletion.
        /// </summary>
        /// <param name="allNewItems">List of all new menu items that needs to updated in database</param>
        /// <param name="zombieItem">Zombie channel item being deleted in database</param>
        private static void RemoveFromZombieIfUserModifiedChannels(IEnumerable<MenuItem> allNewItems,
            MenuItem zombieItem)
        {
            // GetExistingParentInNewItems reads AssociationTargetId.Id, so items without an
            // association are skipped here.
            if (zombieItem.AssociationTargetId == null) return;

            var newParent = GetExistingParentInNewItems(allNewItems, zombieItem);

            if (newParent != null)
            {
                zombieItem.Children.ForEach(item => { if (item.UserModified) newParent.AppendChild(item); });
            }
        }

        /// <summary>
        /// Searches the fresh items and their descendants depth-first and returns the first one
        /// whose association Id matches the given item's, or null. It returns the match itself, not
        /// its parent.
        /// </summary>
        private static MenuItem GetExistingParentInNewItems(IEnumerable<MenuItem> newMenuItems, MenuItem menuItem)
        {
            if (newMenuItems == null)
                return null;

            foreach (var newMenuItem in newMenuItems)
            {
                if (newMenuItem.AssociationTargetId != null &&
                    newMenuItem.AssociationTargetId.Id == menuItem.AssociationTargetId.Id)
                    return newMenuItem;

                var parent = GetExistingParentInNewItems(newMenuItem.Children, menuItem);
                if (parent != null)
                    return parent;
            }
            return null;
        }

        /// <summary>
        /// Lazily yields existing items to remove. These are items with no fresh counterpart, items
        /// where either parent has a deleted association, and items whose parent association
        /// differs from the fresh item's parent. Root and address-group parents never count as a
        /// change of parent.
        /// </summary>
        private static IEnumerable<MenuItem> GetZombies(IEnumerable<MenuItem> allExistingItems,
            ILookup<IIdObject, MenuItem> newItemsByAssociationIds)
        {
            foreach (var existingItem in allExistingItems)
            {
                var newItemsForExisting =
                    newItemsByAssociationIds[existingItem.AssociationTargetId]
                        .ToList();

                if (!newItemsForExisting.Any())
                {
                    yield return existingItem;
                    continue;
                }

                // This check follows the missing-counterpart check, so a user-modified item whose
                // association is gone is still yielded.
                if (existingItem.UserModified)
                    continue;

                var firstMenuItemInNewItems = newItemsForExisting.First();
                if (existingItem.Parent.HasAssociationBeenDeleted || firstMenuItemInNewItems.Parent.HasAssociationBeenDeleted)
                {
                    yield return existingItem;
                    continue;
                }

                // Parent of existing item top level node or parent of new items is top level node, skip this. or
                //  parent of existing item is addressGroup, skip this or
                if (existingItem.Parent.IsRoot ||
                    firstMenuItemInNewItems.Parent.IsRoot ||
                    existingItem.Parent.MenuItemType == MenuItemTypes.AddressGroup ||
                    //  Associations are the same, skip this
                    existingItem.Parent.AssociationTargetId.Id == firstMenuItemInNewItems.Parent.AssociationTargetId.Id)
                    continue;

                // Example: a room stored under floor X whose fresh counterpart sits under floor Y
                // is yielded here, then re-added under Y.
                yield return existingItem;
            }
        }
    }
}
