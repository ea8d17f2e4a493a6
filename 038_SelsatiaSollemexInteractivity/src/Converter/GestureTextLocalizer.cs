/*
 * Builds localized shortcut text for WPF menu items: modifier names joined by "+" and then the
 * key. Convert takes one of two paths. For a MenuItem whose Command is a RoutedUICommand, it finds
 * the main window's KeyBinding for that command. For any other value, it parses the binding
 * parameter as a gesture string. Modifiers are localized through Universal's resource manager for
 * the current culture and joined by CreateInputGestureText. When a step finds nothing or fails,
 * the result is an empty string.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Properties;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	// The key names are Universal's resources, not the Selsatia.Sollemex.Resources namespace.
	using Resources = Selsatia.Sollemex.Universal.Properties.Resources;

	public class GestureTextLocalizer : IValueConverter
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GestureTextLocalizer));

		/// <summary>
		/// The key is written as its raw enum name, for example Key.S gives "S". The routed-command
		/// path uses this overload, so only its modifiers are localized.
		/// </summary>
		public static string CreateInputGestureText(IEnumerable<string> localizedModifier, Key key)
		{
			return CreateInputGestureText(localizedModifier, key.ToString());
		}

		/// <summary>
		/// Each modifier is followed by "+", and the key goes last. For example, "Ctrl","Shift" and
		/// "S" give "Ctrl+Shift+S", and an empty modifier sequence gives just "S".
		/// </summary>
		public static string CreateInputGestureText(IEnumerable<string> localizedModifier, string key)
		{
			var sb = new StringBuilder();

			foreach (var modifier in localizedModifier)
			{
				sb.Append(modifier);
				sb.Append("+");
			}

			sb.Append(key);

			return sb.ToString();
		}

		public static string GetSystemLocalizationOfKey(Key inputBinding)
		{
			// The resource key is the enum member's name. If no resource exists for it, that name
			// is returned unchanged.
			return Resources.ResourceManager.GetString(Enum.GetName(typeof(Key), inputBinding), CultureInfo.CurrentCulture) ?? Enum.GetName(typeof(Key), inputBinding);
		}

		public static IEnumerable<string> GetSystemLocalizatoinOfKeyFlags(params Key[] keys)
		{
			return keys.Select(GetSystemLocalizationOfKey);
		}

		public static string GetSystemLocalizationOfModifierKey(ModifierKeys inputBinding)
		{
			// There is no fallback here. A modifier without a resource yields null, so
			// CreateInputGestureText writes only "+" for it.
			return Resources.ResourceManager.GetString(Enum.GetName(typeof(ModifierKeys), inputBinding), CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Flags are yielded in the fixed order Control, Shift, Alt, Windows, and None yields
		/// nothing. The iterator is lazy, so lookups run when the text is built.
		/// </summary>
		public static IEnumerable<string> GetSystemLocalizatoinOfModifierKeyFlags(ModifierKeys modifierKeys)
		{
			if (modifierKeys.HasFlag(ModifierKeys.Control))
			{
				yield return GetSystemLocalizationOfModifierKey(ModifierKeys.Control);
			}

			if (modifierKeys.HasFlag(ModifierKeys.Shift))
			{
				yield return GetSystemLocalizationOfModifierKey(ModifierKeys.Shift);
			}

			if (modifierKeys.HasFlag(ModifierKeys.Alt))
			{
				yield return GetSystemLocalizationOfModifierKey(ModifierKeys.Alt);
			}

			if (modifierKeys.HasFlag(ModifierKeys.Windows))
			{
				yield return GetSystemLocalizationOfModifierKey(ModifierKeys.Windows);
			}
		}

		public static object ConvertRoutedCommand(object menuItem)
		{
			var menuItemObject = menuItem as MenuItem;
			var commandValue = menuItemObject?.Command;

			if (commandValue is RoutedUICommand routedUiCommand)
			{
				// Only the main window's own InputBindings are searched, and the first matching
				// KeyBinding wins. A missing main window or no match falls through to an empty
				// string.
				var inputBinding = Application.Current.MainWindow?.InputBindings.OfType<KeyBinding>().FirstOrDefault(ib => ib.Command == routedUiCommand);
				if (inputBinding != null)
				{
					return CreateInputGestureText(GetSystemLocalizatoinOfModifierKeyFlags(inputBinding.Modifiers), inputBinding.Key);
				}
			}

			return string.Empty;
		}

		public static object ConvertDelegateCommand(object gesture)
		{
			// The designer gets empty text, so no parsing or resource lookup happens at design
			// time.
			if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
			{
				return string.Empty;
			}

			if (gesture != null)
			{
				var keyGestureConverter = new KeyGestureConverter();

				try
				{
					// A gesture string that cannot be parsed lands in the catch block, which logs
					// a warning and returns empty text. A null result maps to None for both the
					// modifiers and the key.
					var keyGesture = (KeyGesture)keyGestureConverter.ConvertFromInvariantString(gesture as string);
					var localizedModifierString = GetSystemLocalizatoinOfModifierKeyFlags(keyGesture?.Modifiers ?? ModifierKeys.None);
					var localizedKeyString = GetSystemLocalizationOfKey(keyGesture?.Key ?? Key.None);

					return CreateInputGestureText(localizedModifierString, localizedKeyString);
				}
				catch (Exception e)
				{
					Log.Warn($"Failed to translate gesture {gesture} ({e.Message}).");
				}
			}

			return string.Empty;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A value that is not a MenuItem uses the parameter as the gesture string.
			if (!(value is MenuItem))
			{
				// Some MenuItem are no routed ui commands, example the exitcommand.
				return ConvertDelegateCommand(parameter);
			}

			// Here we are dealing with menuitems off type routed ui commands
			return ConvertRoutedCommand(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
