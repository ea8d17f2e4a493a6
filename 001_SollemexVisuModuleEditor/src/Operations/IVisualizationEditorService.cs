using System.Collections.Generic;
using Sollemex.VisuModule.Editor.Models;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Preview;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using ITypedElementModel = Selsatia.Sollemex.Core.Contracts.ITypedElementModel;

namespace Sollemex.VisuModule.Editor.Operations
{
    /// <summary>
    /// Represents a service that is used to work with the different menu element item contents. 
    /// </summary>
    public interface IVisualizationEditorService
    {
        /// <summary>
        /// Associate the menu item with a channel view.
        /// </summary>
        /// <param name="menuElementItem">
        /// The menu element item.
        /// </param>
        /// <param name="channelView">
        /// The channel view.
        /// </param>
        void Associate(IMenuElementItem menuElementItem, IChannelView channelView);

        /// <summary>
        /// Associate the menu item with a building structure.
        /// </summary>
        /// <param name="menuElementItem">
        /// The menu element item.
        /// </param>
        /// <param name="buildingModel">
        /// The building structure.
        /// </param>
        void Associate(IMenuElementItem menuElementItem, ILocationModel buildingModel);

        /// <summary>
        /// Delete associated item for menu element item
        /// </summary>
        /// <param name="menuElementItem">
        /// The menu element item.
        /// </param>
        void DeleteAssociation(IMenuElementItem menuElementItem);

        /// <summary>
        /// Get the associated Channel view.
        /// </summary>
        /// <param name="menuElementItem">
        /// The menu element item.
        /// </param>
        /// <returns>
        /// A <see cref="IChannelView"/>, or <see langword="null"/> if no instance is found.
        /// </returns>
        IChannelView GetAssociatedChannelView(IMenuElementItem menuElementItem);

        /// <summary>
        /// Get the associate building structure.
        /// </summary>
        /// <param name="menuElementItem">
        /// The menu element item.
        /// </param>
        /// <returns>
        /// A <see cref="ITypedElementModel"/>, or <see langword="null"/> if no instance is found.
        /// </returns>
        ITypedElementModel GetAssociatedBuildingStructure(IMenuElementItem menuElementItem);

        /// <summary>
        /// Save the given menu element item to the database.
        /// </summary>
        /// <param name="menuItems">
        /// The MenuItem collection.
        /// </param>
        /// <param name="recursive">
        /// update the child recursive.
        /// </param>
        void SaveMenuElementItem(IEnumerable<MenuItem> menuItems, bool recursive = false);

        /// <summary>
        /// Save the menu element items into the database
        /// </summary>
        /// <param name="forUpdate">
        /// The menu item collection for update.
        /// </param>
        /// <param name="forInsert">
        /// The menu item collection for insert.
        /// </param>
        /// <param name="forDelete">
        /// The menu item collection for delete.
        /// </param>
        /// <param name="operation">
        /// Sync/Forced insert or delete.
        /// </param>
        void SaveMenuElementItems(
            IEnumerable<MenuItem> forUpdate = null,
            IEnumerable<MenuItem> forInsert = null,
            IEnumerable<MenuItem> forDelete = null,
            VisualizationEditorService.Operation operation = VisualizationEditorService.Operation.Sync);

        /// <summary>
        /// Create a new menu element item.
        /// </summary>
        /// <param name="menuItem">
        /// The menu item.
        /// </param>
        /// <param name="parentId">
        /// The identifier.
        /// </param>
        void CreateMenuElementItem(MenuItem menuItem, IIdObject parentId);

        /// <summary>
        /// create a new profile and create the given menu element item for this profile.
        /// </summary>
        /// <param name="profileName">
        /// name of the profile.
        /// </param>
        /// <param name="item">
        /// menu item.
        /// </param>
        void CreateMenuElementItemsIntoNewProfile(string profileName, MenuItem item);

        /// <summary>
        /// update a given profile: creates or updates the menu element items.
        /// </summary>
        /// <param name="visuProfile">
        /// visualization profile.
        /// </param>
        /// <param name="item">
        /// menu item.
        /// </param>
        void UpdateMenuElementItems(VisuProfile visuProfile, MenuItem item);

        /// <summary>
        /// create a menu item from a given profile.
        /// </summary>
        /// <param name="parentProfile">
        /// visualization profile.
        /// </param>
        /// <returns>
        /// The <see cref="MenuItem"/>.
        /// </returns>
        MenuItem GetMenuItem(VisuProfile parentProfile);

        /// <summary>
        /// Get all visualization profiles.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerable{VisuProfile}"/>, or <see langword="null"/> if no instance is found.
        /// </returns>
        IEnumerable<VisuProfile> GetProfiles();

        /// <summary>
        /// delete all menu element items for a given visualization profile.
        /// </summary>
        /// <param name="profile">
        /// The profile.
        /// </param>
        void DeleteProfile(VisuProfile profile);

        /// <summary>
        /// update the edited menu item.
        /// </summary>
        /// <param name="menuElementItem">
        /// menu element item.
        /// </param>
        void UpdateMenuElementItem(IMenuElementItem menuElementItem);

        /// <summary>
        /// Gets an instance of menu element item that corresponds to the give identifier.
        /// </summary>
        /// <param name="id">
        /// The identifier.     
        /// </param>
        /// <returns>
        /// The menu element item as <see cref="IMenuElementItem" /> .
        /// </returns>
        IMenuElementItem GetMenuElementItemById(IIdObject id);

        /// <summary>
        /// insert and delete menu element item.
        /// </summary>
        /// <param name="menuItem">
        /// menu item.
        /// </param>
        void InsertAndDeleteMenuElementItem(MenuItem menuItem);

        /// <summary>
        /// insert, update and delete menu element items.
        /// </summary>
        /// <param name="menuItems">
        /// menu item.
        /// </param>
        void InsertAndDeleteMenuElementItem(IEnumerable<MenuItem> menuItems);

        /// <summary>
        /// attach the menu item value change notifier to the elementItem and the corresponding association. 
        /// ((INotifyPropertyChanged)elementItem).PropertyChanged += menuItem.OnViewPropertyChanged;
        /// </summary>
        /// <param name="menuItem">
        /// menu item.
        /// </param>
        /// <param name="elementItem">
        /// The elementItem.
        /// </param>
        void AttachNotifier(MenuItem menuItem, IMenuElementItem elementItem);

        /// <summary>
        /// Reload the association target ids from database an update the model.
        /// </summary>
        /// <param name="item">
        /// A menu element item.
        /// </param>
        /// <returns>
        /// The <see cref="IIdObject"/>, or <see langword="null"/> if no port is assigned.
        /// </returns>
        IIdObject ReloadAssociationTargetId(IMenuElementItem item);
    }
}
