/*
 * Builds and maintains the touch GUI menu tree: building parts become nested MenuItems, and
 * channels are regrouped under trade items (light, blinds and shutters, temperature), one Room
 * item per parent. CreateMenuStructure builds the tree once from a project model, and
 * RefreshTrades later brings the trade branches of an existing tree back in line with its
 * buildings. Both paths share TradeChannelsGroupedByRoom and CreateTrade, which read the two
 * static trade tables. Update does the add/remove diffing by AssociationTargetId and reports the
 * changes as an UpdateResult. Folder creation and item cloning are static helpers that callers use
 * on the tree directly.
 */
namespace Sollemex.VisuModule.Editor.Preview
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    using global::Sollemex.VisuModule.Editor.Contracts.Public;
    using global::Sollemex.VisuModule.Editor.Models;
    using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;

    /// <summary>
    /// Creates the menu structure for displaying the visualization in the touch gui.
    /// </summary>
    public class MenuItemService : IMenuItemService
    {
        /// <summary>
        /// The default normal folder name.
        /// </summary>
        public static readonly string DefaultFolderName = "Folder";

        private static readonly MenuItemTypes[] LightTradeTypes = new[] { MenuItemTypes.Light, MenuItemTypes.Switch, MenuItemTypes.Dimmer };

        private static readonly MenuItemTypes[] BlindAndShutterTradeTypes = new[] { MenuItemTypes.Blind, MenuItemTypes.Shutter };

        private static readonly MenuItemTypes[] TemperatureTradeTypes = new[] { MenuItemTypes.Temperature };

        /// <summary>
        /// The keys of this table decide which trade items are built or refreshed, and the values
        /// decide which channel types fall under each trade. Presence and CentralOff channels
        /// appear in no set, so they never end up under a trade.
        /// </summary>
        private static readonly IDictionary<MenuItemTypes, IEnumerable<MenuItemTypes>> TradeToChannelTypes = new Dictionary<MenuItemTypes, IEnumerable<MenuItemTypes>>
                                                                                                                 {
                                                                                                                     {
                                                                                                                         MenuItemTypes.TradeLight,
                                                                                                                         LightTradeTypes
                                                                                                                         },
                                                                                                                     {
                                                                                                                         MenuItemTypes.TradeBlindShutter,
                                                                                                                         BlindAndShutterTradeTypes
                                                                                                                         },
                                                                                                                     {
                                                                                                                         MenuItemTypes
                                                                                                                         .TradeTemperature,
                                                                                                                         TemperatureTradeTypes
                                                                                                                         },
                                                                                                                     };

        /// <summary>
        /// CreateTrade looks up the display name and path for every key of TradeToChannelTypes
        /// here, so both tables must hold the same keys or a KeyNotFoundException follows.
        /// </summary>
        private static readonly IDictionary<MenuItemTypes, string> TradeTypesToTradeName = new Dictionary
            <MenuItemTypes, string>
                                                                                               {
                                                                                                   {
                                                                                                       MenuItemTypes
                                                                                                       .TradeLight,
                                                                                                       TradeNames.Light
                                                                                                       },
                                                                                                   {
                                                                                                       MenuItemTypes
                                                                                                       .TradeBlindShutter,
                                                                                                       TradeNames
                                                                                                       .BlindAndShutters
                                                                                                       },

                                                                                                   {
                                                                                                       MenuItemTypes
                                                                                                       .TradeTemperature,
                                                                                                       TradeNames
                                                                                                       .RoomTemperature
                                                                                                       }
                                                                                               };

        /// <summary>
        /// Adds a new folder to the given root item
        /// </summary>
        /// <param name="rootMenuItem">The MenuItem where to add the folder.</param>
        /// <returns>The newly added folder.</returns>
        public static MenuItem AddFolder(MenuItem rootMenuItem)
        {
            // Only the top-level menu accepts folders, and every other item type throws.
            if (rootMenuItem.MenuItemType == MenuItemTypes.RootMenu)
            {
                // The folder is returned but not attached, so the caller has to append it. Because
                // the name comes from the current folder count, appending before the next call
                // keeps the following call from producing the same name.
                return new MenuItem(CreateFolderName(rootMenuItem), new List<MenuItem>(), MenuItemTypes.Folder);
            }

            throw new ArgumentException("Custom folder is possible to add only on the top-level of the menu");
        }

        /// <summary>
        /// Clones the given item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>A clone of the given item.</returns>
        public static MenuItem CloneMenuItem(MenuItem item)
        {
            // The Id is passed through, so the clone keeps the identity of its source. Whether
            // Children is shared or copied is up to the MenuItem constructor.
            return new MenuItem(item.Id, item.AssociationTargetId, item.Name, item.Children, item.MenuItemType, item.Path);
        }

        /// <summary>
        /// Creates a insertable copy of the given MenuItem
        /// </summary>
        /// <param name="item">the source item.</param>
        /// <returns>A copy of the given Item</returns>
        public static MenuItem CopyMenuItem(MenuItem item)
        {
            // This differs from CloneMenuItem only in that no Id is passed, so the MenuItem
            // constructor decides the identity of the copy.
            return new MenuItem(item.AssociationTargetId, item.Name, item.Children, item.MenuItemType, item.Path);
        }

        /// <summary>
        /// Updates the trades below the given MenuItem
        /// </summary>
        /// <param name="menuItem">The MenuItem.</param>
        /// <returns>
        /// An <see cref="UpdateResult"/> containing the added and removed trades</returns>
        public static UpdateResult RefreshTrades(MenuItem menuItem)
        {
            var added = new List<MenuItem>();
            var removed = new List<MenuItem>();

            var buildings = menuItem.GetAllBuildings().ToList();

            // For each trade type, a missing trade is created if any of its channels exist, and an
            // existing trade has its rooms and then each room's channels synchronised with the
            // buildings.
            foreach (MenuItemTypes tradeType in TradeToChannelTypes.Keys)
            {
                List<MenuItem> roomGroup = TradeChannelsGroupedByRoom(buildings, tradeType);
                // This searches the whole flattened tree, so the first item of this trade type
                // wins wherever it sits.
                MenuItem trade = menuItem.Flatten().FirstOrDefault(item => item.MenuItemType == tradeType);

                if (trade == null)
                {
                    // With no matching channels and no trade, nothing changes. An existing trade
                    // with no channels instead goes to Update with an empty source list, which
                    // removes every one of its rooms.
                    if (roomGroup.Any())
                    {
                        // The new trade's Index is the count returned by Flatten with the IsTrade
                        // predicate, minus one.
                        trade = CreateTrade(tradeType, menuItem.Flatten(item => item.IsTrade).Count() - 1, roomGroup);
                        menuItem.AppendChild(trade);
                        added.Add(trade);
                    }
                }
                else
                {
                    // The snapshot is taken before Update appends or removes rooms on the trade.
                    // Rooms added by Update are clones of roomGroup entries that already carry
                    // their channels, and they are not visited again below.
                    List<MenuItem> tradeUpdate = trade.Children.ToList();

                    UpdateResult updatedResult = Update(roomGroup, tradeUpdate, trade);
                    added.AddRange(updatedResult.Added);
                    removed.AddRange(updatedResult.Removed);

                    foreach (MenuItem room in tradeUpdate)
                    {
                        // A room in the snapshot with no counterpart in the freshly grouped rooms
                        // gets no channel synchronisation.
                        MenuItem menuRoom = roomGroup.FirstOrDefault(theRoom => theRoom.AssociationTargetId.Id == room.AssociationTargetId.Id);
                        if (menuRoom != null)
                        {
                            // Only IsChannel children of the grouped room count as the source, so
                            // any non-channel children of the menu room that are not in that
                            // source are removed by Update.
                            UpdateResult updateResult = Update(
                                menuRoom.Children.Where(child => child.IsChannel).ToList(),
                                room.Children.ToList(),
                                room);

                            added.AddRange(updateResult.Added);
                            removed.AddRange(updateResult.Removed);
                        }
                    }
                }
            }

           return new UpdateResult(added, removed); 
        }

        /// <summary>
        /// Maps a channel's schema URN to its menu type by exact, case-sensitive string match.
        /// </summary>
        public static MenuItemTypes TypeOfChannel(ChannelView channelView)
        {
            var urn = channelView.Urn;
            switch (urn)
            {
                case "de.selsatia.schema.channels.Light":
                    return MenuItemTypes.Light;

                case "de.selsatia.schema.channels.Dimmer":
                    return MenuItemTypes.Dimmer;

                case "de.selsatia.schema.channels.Switch":
                    return MenuItemTypes.Switch;

                case "de.selsatia.schema.channels.Blind":
                    return MenuItemTypes.Blind;

                case "de.selsatia.schema.channels.Shutter":
                    return MenuItemTypes.Shutter;

                case "de.selsatia.schema.channels.RoomTemperature":
                    return MenuItemTypes.Temperature;

                case "de.selsatia.schema.channels.Presence":
                    return MenuItemTypes.Presence;

                case "de.selsatia.schema.channels.CentralOff":
                    return MenuItemTypes.CentralOff;

                // A null URN also falls through to here, because a switch on a null string matches
                // no case.
                default:
                    throw new ArgumentException(string.Format("{0} is a channel type that can not be used within the visualization", urn));
            }
        }

        /// <summary>
        /// Creates the menu structure.
        /// </summary>
        /// <param name="project">The root of the building structure.</param>
        /// <returns>the menu.</returns>
        public MenuItem CreateMenuStructure(IProjectModel project)
        {
            var menuStructure = CreateChildren(project, string.Empty);
            var trades = new List<MenuItem>();

            var menuItems = Flatten(menuStructure).ToList();

            // Max throws InvalidOperationException on an empty sequence, so trades are only added
            // when at least one top-level item exists.
            if (menuStructure.Any())
            {
                // Trades are numbered after the highest top-level Index. For example, buildings
                // indexed 0 and 1 give trades 2, 3 and 4. The counter advances even when AddTrade
                // adds nothing, so if the first trade type has no channels, the next trade still
                // gets 3 and index 2 is skipped.
                int tradeIndex = menuStructure.Max(building => building.Index) + 1;

                foreach (var entry in TradeToChannelTypes)
                {
                    // The flattened list is passed so that channels at any depth are found,
                    // because TradeChannelsGroupedByRoom does not descend into children itself.
                    AddTrade(menuItems, trades, entry.Key, tradeIndex++);
                }

                // Trade items are placed after the building items in the root's child list.
                menuStructure.AddRange(trades);
            }

            var root = new MenuItem(string.Empty, menuStructure, MenuItemTypes.RootMenu);
            return root;
        }

        /// <summary>
        /// Makes parent's children match from by AssociationTargetId. Items missing from to are
        /// appended as clones, and items in to that have no counterpart in from are removed. For
        /// example, from {A, B} and to {B, C} appends a clone of A, removes C, leaves B untouched,
        /// and reports Added [A] and Removed [C].
        /// </summary>
        private static UpdateResult Update(List<MenuItem> from, List<MenuItem> to, MenuItem parent)
        {
            var added = new List<MenuItem>();
            var removed = new List<MenuItem>();

            // Add missing
            var toLookup = to.ToLookup(channel => channel.AssociationTargetId);
            // The lookup tolerates duplicate keys in to. Duplicates in from that are missing from
            // to are each cloned and appended.
            var itemsToCopy = from.Where(channel => !toLookup.Contains(channel.AssociationTargetId)).ToList();
            foreach (MenuItem channel in itemsToCopy.Select(CloneMenuItem))
            {
                parent.AppendChild(channel);
                added.Add(channel);
            }

            // Delete obsolet
            var fromLookup = from.ToLookup(channel => channel.AssociationTargetId);

            // Removals are found only after the additions, but they are computed against to, which
            // this method never changes, so the new clones are never removed here.
            List<MenuItem> itemsToRemove = to.Where(channel => !fromLookup.Contains(channel.AssociationTargetId)).ToList();
            foreach (MenuItem channel in itemsToRemove)
            {
                parent.RemoveChild(channel);
                removed.Add(channel);
            }

            return new UpdateResult(added, removed);
        }

        /// <summary>
        /// The index is used only when a trade is actually created, so callers that pass a running
        /// counter can see gaps.
        /// </summary>
        private static void AddTrade(IEnumerable<MenuItem> allMenuItems, List<MenuItem> trades, MenuItemTypes tradeType, int index)
        {
            var roomGroups = TradeChannelsGroupedByRoom(allMenuItems, tradeType);
            if (roomGroups.Any())
            {
                trades.Add(CreateTrade(tradeType, index, roomGroups));
            }
        }

        /// <summary>
        /// The path is a backslash plus the trade name, so a trade sits at the top of the path
        /// hierarchy in the same format CreateMenuItem uses.
        /// </summary>
        private static MenuItem CreateTrade(MenuItemTypes tradeType, int index, IEnumerable<MenuItem> groupedTradeItems)
        {
            return new MenuItem(TradeTypesToTradeName[tradeType], CreateTradeChildCollection(groupedTradeItems), tradeType, "\\" + TradeTypesToTradeName[tradeType])
            {
                Index = index
            };
        }

        /// <summary>
        /// Keeps the items whose type belongs to the trade, groups them by their Parent, and builds
        /// one Room item per parent. That room reuses the parent's AssociationTargetId and Name and
        /// holds clones of the matching items, indexed from zero. Items are matched only at the
        /// level given, not searched recursively.
        /// </summary>
        private static List<MenuItem> TradeChannelsGroupedByRoom(IEnumerable<MenuItem> allMenuItems, MenuItemTypes tradeType)
        {
            IEnumerable<MenuItemTypes> channelTypes = TradeToChannelTypes[tradeType];
            var buildingGroups = allMenuItems.Where(item => channelTypes.Contains(item.MenuItemType)).ToList().GroupBy(tradeItem => tradeItem.Parent);

            var tradeGroup = buildingGroups.Select(roomGroup => new MenuItem(roomGroup.Key.AssociationTargetId, roomGroup.Key.Name, CreateTradeChildCollection(roomGroup.Select(CloneMenuItem)), MenuItemTypes.Room)).ToList();
            return tradeGroup;
        }

        /// <summary>
        /// The name counts only the direct Folder children of the root. With two folders present,
        /// the result is "Folder 3".
        /// </summary>
        private static string CreateFolderName(MenuItem rootMenuItem)
        {
            string folderName = DefaultFolderName;
            int index = rootMenuItem.Children.Count(x => x.MenuItemType == MenuItemTypes.Folder);
            index++;
            folderName += " " + index;
            return folderName;
        }

        /// <summary>
        /// Flattens each top-level item and concatenates the results, so the outcome covers every
        /// item of the forest.
        /// </summary>
        private static IEnumerable<MenuItem> Flatten(IEnumerable<MenuItem> rootItem)
        {
            return rootItem.SelectMany(item => item.Flatten());
        }

        /// <summary>
        /// Assigns Index 0, 1, 2 and so on in sequence order and returns the same objects in a new
        /// list.
        /// </summary>
        private static IEnumerable<MenuItem> CreateTradeChildCollection(IEnumerable<MenuItem> menuItems)
        {
            // The sequence is materialised first because callers pass lazy Select(CloneMenuItem)
            // queries. Without this, the indices would be written to clones that are thrown away,
            // and re-enumerating would produce fresh, unindexed clones.
            menuItems = menuItems.ToList();
            // Aggregate acts as a counter here. With three items it sets indices 0, 1 and 2, and
            // its final value of 3 is discarded.
            menuItems.Aggregate(0, (index, menuItem) =>
                {
                    menuItem.Index = index;
                    return index + 1;
                });

            var treeItems = new List<MenuItem>();
            treeItems.AddRange(menuItems);
            return treeItems;
        }

        private static List<MenuItem> CreateChildren(IProjectModel buildingPart, string path)
        {
            IServiceObjectReadOnlyCollection children = null;
            var menuItems = new List<MenuItem>();

            if (children == null)
            {
                return menuItems;
            }

            return menuItems;
        }

        /// <summary>
        /// Builds a menu item for one building part, with sub-parts first and channels after them
        /// as children.
        /// </summary>
        private static MenuItem CreateMenuItem(IProjectModel child, int index, string path)
        {
            // Paths accumulate one backslash-separated segment per level. Starting from an empty
            // path, "House" becomes "\House" and its floor "Level 1" becomes "\House\Level 1".
            path = path + @"\" + child.EntityName;
            var childElements = CreateChildren(child, path);
            childElements.AddRange(GetChannelViews(child, path));
            // The cast throws InvalidCastException if the model does not also implement
            // IServiceObject.
            return new MenuItem(((IServiceObject)child).Id, child.EntityName, childElements, GetBuildingMenuItemType(child), path) { Index = index };
        }

        /// <summary>
        /// A null subtype, Floor and Staircase all show as floors, Building shows as a building,
        /// and any other subtype is shown as a room.
        /// </summary>
        private static MenuItemTypes GetBuildingMenuItemType(IProjectModel model)
        {
            switch (GetBuildingPartSubType(model))
            {
                case null:
                    return MenuItemTypes.Floor;

                case TypedElementSubTypeEnum.Floor:
                    return MenuItemTypes.Floor;

                case TypedElementSubTypeEnum.Staircase:
                    return MenuItemTypes.Floor;

                case TypedElementSubTypeEnum.Building:
                    return MenuItemTypes.Building;

                default:
                    return MenuItemTypes.Room;
            }
        }

        private static TypedElementSubTypeEnum? GetBuildingPartSubType(IProjectModel model)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum?));

            return null;
        }

        private static IEnumerable<MenuItem> GetChannelViews(IProjectModel buildingPart, string path)
        {
            IServiceObjectReadOnlyCollection channels = null;

            if (channels == null)
            {
                return new List<MenuItem>();
            }

            var index = 0;
            return channels.OfType<ChannelView>().Select(channelView => new MenuItem(channelView.Id, channelView.ChannelName, new List<MenuItem>(), TypeOfChannel(channelView), path) { Index = index++ }).ToList();
        }

        /// <summary>
        /// Describes the result of an menu update
        /// </summary>
        public struct UpdateResult
        {
            /// <summary>
            /// These hold the sequences exactly as given, so each is only as stable as the
            /// collection the caller passed in.
            /// </summary>
            private readonly IEnumerable<MenuItem> added;
            private readonly IEnumerable<MenuItem> removed;

            /// <summary>
            /// Initializes a new instance of the <see cref="UpdateResult"/> struct.
            /// </summary>
            /// <param name="added">The added.</param>
            /// <param name="removed">The removed.</param>
            public UpdateResult(IEnumerable<MenuItem> added, IEnumerable<MenuItem> removed)
            {
                this.added = added;
                this.removed = removed;
            }

            /// <summary>
            /// Gets the added items
            /// </summary>
            public IEnumerable<MenuItem> Added
            {
                get
                {
                    return added;
                }
            }

            /// <summary>
            /// Gets the removed items.
            /// </summary>
            public IEnumerable<MenuItem> Removed
            {
                get
                {
                    return removed;
                }
            }

            /// <summary>
            /// Gets a value indicating whether the <see cref="UpdateResult"/> any updates.
            /// </summary>
            public bool AnyUpdate
            {
                get
                {
                    // This enumerates both sequences. A default-constructed UpdateResult has null
                    // sequences, so calling this on it throws ArgumentNullException from Any.
                    return Added.Any() || Removed.Any();
                }
            }
        }
    }
}
