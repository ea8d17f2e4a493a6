/*
 * WPF converter between UiTypeEnum values and their localized names, which it looks up in the
 * resource manager under each enum member's name. As a markup extension it returns itself, so XAML
 * can use it inline.
 */
namespace Selsatia.Sollemex.Core.Buildings
{
	using System;
	using System.Globalization;
	using System.Windows.Data;
	using System.Windows.Markup;
	using Selsatia.Sollemex.Resources;
	using Selsatia.Sollemex.Universal.Types;

	[ValueConversion(typeof(string), typeof(UiTypeEnum))]
	public class TypedElementRoomSubTypeEnumToLocalizedNameConverter : MarkupExtension, IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null passes through as null, and a value that is not a UiTypeEnum throws.
			if (value == null)
			{
				return null;
			}

			UiTypeEnum? uiTypeEnum = value as UiTypeEnum?;

			if (uiTypeEnum != null)
			{
				return Resources.ResourceManager.GetString(Enum.GetName(typeof(UiTypeEnum), uiTypeEnum));
			}

			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to string", value));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Scans every enum value and returns the first one whose localized name equals the
			// string; a value that matches none throws.
			foreach (UiTypeEnum item in Enum.GetValues(typeof(UiTypeEnum)))
			{
				if ((value as string) == Resources.ResourceManager.GetString(Enum.GetName(typeof(UiTypeEnum), item)))
				{
					return item;
				}
			}

			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to TypedElementRoomSubTypeEnum", value));
		}

		public override object ProvideValue(IServiceProvider serviceProvider) => this;
	}
}
