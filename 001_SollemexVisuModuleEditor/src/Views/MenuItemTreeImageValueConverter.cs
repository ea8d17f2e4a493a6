/*
 * Turns a Preview.MenuItem into the brush that a tree item shows as its icon, and works one way
 * only. Convert picks a resource key from the item's MenuItemType, and LoadDrawingBrush looks that
 * key up in the main window's resources. A value that is not a menu item, or a key with no
 * matching resource, gets a transparent brush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Sollemex.VisuModule.Editor.Contracts.Public;

namespace Sollemex.VisuModule.Editor.Views
{
	internal class MenuItemTreeImageValueConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var menuItem = value as Preview.MenuItem;
			if (menuItem == null)
			{
				return this.GetTransparentBrush();
			}

			var iconKey = this.GetIconKey(menuItem.MenuItemType);
			return this.LoadDrawingBrush(iconKey);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		private object LoadDrawingBrush(string key)
		{
			if (String.IsNullOrEmpty(key))
			{
				return null;
			}

			// TryFindResource starts at Application.Current.MainWindow, so the key has to be
			// reachable from that window or from the application's resources.
			var resource = Application.Current.MainWindow.TryFindResource(key);
			if (resource == null)
			{
				return this.GetTransparentBrush();
			}

			return resource;
		}

		private object GetTransparentBrush()
		{
			return Brushes.Transparent;
		}

		private string GetIconKey(MenuItemTypes menuItemType)
		{
			// Every listed type, AlarmView included, maps to the same key.
			switch (menuItemType)
			{
				case MenuItemTypes.Module:
				case MenuItemTypes.Structure:
				case MenuItemTypes.MenuDevice:
				case MenuItemTypes.MenuRoom:
				case MenuItemTypes.MenuItemOther:
				case MenuItemTypes.Visualization:
				case MenuItemTypes.VisualizaitonOtherView:
				case MenuItemTypes.IpVisualization:
				case MenuItemTypes.SafetyView:
				case MenuItemTypes.ConfigurationView:
					return "SelsatiaIconTodo";
				case MenuItemTypes.AlarmView:
					return "SelsatiaIconTodo";
				// Any other type builds its key from its enum member name. For example, a member
				// named Foo yields VisuIconMenuItemStructureFoo.
				default:
					var result = "VisuIconMenuItemStructure" + Enum.GetName(typeof(MenuItemTypes), menuItemType);
					return result;
			}
		}
	}
}
