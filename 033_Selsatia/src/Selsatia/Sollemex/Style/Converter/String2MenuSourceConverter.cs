/*
 * Turns a tile or structure item into a list of menu entries for binding. It picks a resource key
 * from the item according to which flag is set, looks up a DataTemplate by that key in the
 * application resources, loads it, and copies the loaded ItemsControl's items into the returned
 * list with the item as their DataContext. Conversion works in one direction only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Style.Converter
{
	public class String2MenuSourceConverter : IValueConverter
	{
		public bool IsTinyContextMenuConverter { get; set; }

		public bool IsTinyMenuConverter { get; set; }

		public bool IsBigMenuConverter { get; set; }

		public bool IsBigContextMenuConverter { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var menuItems = new List<DependencyObject>();

			// Do nothing with empty constructs
			if (value != null)
			{
				var item = value as SelsatiaListViewItemTile;

				var emptyString = string.Empty;
				IStructureItem structureItemDc = null;

				// When the value is a list view tile, its DataContext supplies the structure item,
				// which also takes over the tile's container control name; design mode or a
				// DataContext that is not a structure item yields an empty list.
				if (item != null)
				{
					// Do nothing in design time
					if (DesignerProperties.GetIsInDesignMode(item))
					{
						return menuItems;
					}

					// Dataitems serving as a DataContext for menu items
					structureItemDc = item.DataContext as IStructureItem;

					// Does the DataContext have to be set?
					if (structureItemDc == null)
					{
						return menuItems;
					}

					structureItemDc.ContainerControlName = item.ContainerControlName;
				}

				if (value is IStructureItem)
				{
					structureItemDc = (IStructureItem)value;
				}

				// The flags are checked in this order, so the first one set decides which key is
				// used.
				if (IsBigContextMenuConverter)
				{
					emptyString = structureItemDc.BigTileContextMenu;
				}
				else if (IsBigMenuConverter)
				{
					emptyString = structureItemDc.BigTileMenu;
				}
				else if (IsTinyContextMenuConverter)
				{
					emptyString = structureItemDc.TinyTileContextMenu;
				}

				var temp = Application.Current.TryFindResource(emptyString) as DataTemplate;

				// DataTemplate can be null
				if (temp != null)
				{
					// Hole ContextMenu
					var itemsControl = temp.LoadContent() as ItemsControl;
					// Each MenuItem gets the structure item as DataContext so its bindings resolve
					// against it; other children are added unchanged.
					foreach (DependencyObject itemMenu in itemsControl.Items)
					{
						var menuItem = itemMenu as MenuItem;
						if (menuItem != null)
							menuItem.DataContext = structureItemDc;
						menuItems.Add(itemMenu);
					}

					itemsControl.DataContext = structureItemDc;
				}
			}
			return menuItems;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
