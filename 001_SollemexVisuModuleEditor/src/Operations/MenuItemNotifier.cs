/*
 * Keeps a preview MenuItem in step with its editor menu element item. Index and Name changes are
 * copied across, and adds and removes in the element's child collection become added or removed
 * child MenuItems. The handlers are registered through the WPF weak event managers, and each new
 * child gets its own notifier attached through the visualization editor service.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Collections;
using Sollemex.VisuModule.Editor.Models;
using Sollemex.VisuModule.Editor.Preview;

namespace Sollemex.VisuModule.Editor.Operations
{
	public class MenuItemNotifier
	{
		private readonly MenuItem menuItem;
		private readonly IVisualizationEditorService visualizationEditorService;
		private readonly IMenuElementItem menuElementItem;
		/// <summary>
		/// Holds the child collection for as long as the notifier lives, since the weak event
		/// registration does not.
		/// </summary>
		private IObservableCollection<IMenuElementItem> keepReferenceToChildCollection;

		public MenuItemNotifier(
			IMenuElementItem menuElementItem,
			MenuItem menuItem,
			IObservableCollection<IMenuElementItem> childCollection,
			IVisualizationEditorService visualizationEditorService)
		{
			this.menuElementItem = menuElementItem;
			this.menuItem = menuItem;
			this.visualizationEditorService = visualizationEditorService;
			// Only these two property names reach the handler, and changes to other properties are
			// ignored.
			PropertyChangedEventManager.AddHandler(menuElementItem, HandlePropertyChanged, "Index");
			PropertyChangedEventManager.AddHandler(menuElementItem, HandlePropertyChanged, "Name");
            if(childCollection != null)
            {
                CollectionChangedEventManager.AddHandler(childCollection, HandleCollectionChanged);
                keepReferenceToChildCollection = childCollection;
            }
		}

		private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Remove and Add are handled; other actions such as Replace, Move or Reset change
			// nothing. Removed items are matched to children by Id.Id.
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				var deletedItems = e.OldItems.OfType<MenuElementItem>();
				foreach (var itemInMenuItemCollection in AllMyChildrenIn(deletedItems))
				{
					menuItem.RemoveChild(itemInMenuItemCollection);
				}
				return;
			}
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				var newItems = e.NewItems.OfType<MenuElementItem>();
                // Items whose Id.Id is already among the children are skipped, so an item reported
                // twice does not get two MenuItems.
                var addedButNotAlreadyInside = newItems.Where(newItem => menuItem.Children.All(child => child.Id.Id != newItem.Id.Id));
                // The snapshot is taken before adding because RawAddChild changes
                // menuItem.Children, which the lazy filter reads.
                foreach (var newItem in addedButNotAlreadyInside.ToList())
				{
					// The association target id is reloaded before it is read into the new
					// MenuItem. The child starts with no children and the item's index, then gets
					// its own notifier.
					visualizationEditorService.ReloadAssociationTargetId(newItem);
                    var child = new MenuItem(newItem.Id, newItem.AssociationTargetId, newItem.Name, new MenuItem[0], newItem.SubType, newItem.Path) { Index = newItem.Index };
					visualizationEditorService.AttachNotifier(child, newItem);
					menuItem.RawAddChild(child);
				}
			}
		}

		private IEnumerable<MenuItem> AllMyChildrenIn(IEnumerable<MenuElementItem> deletedItems)
		{
			// Copying into a list keeps the caller's RemoveChild loop from changing the sequence
			// it enumerates.
			return new List<MenuItem>(menuItem.Children.Where(child => deletedItems.Any(item => item.Id.Id == child.Id.Id)));
		}

		private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Index":
					menuItem.SetIndex(menuElementItem.Index);
					break;
				case "Name":
					menuItem.Name = menuElementItem.Name;
					break;
			}
		}
	}
}
