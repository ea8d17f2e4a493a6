/*
 * Combines several bound booleans into one, using AND when Type is ArithmeticTypeEnum.AND and OR
 * for any other Type. Because ProvideValue returns the instance itself, the converter can be
 * declared inline in XAML.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;


namespace Selsatia.Sollemex.Interactivity.Converter
{
	public class MultipleBoolConverter : MarkupExtension, IMultiValueConverter
	{
		public ArithmeticTypeEnum Type { private get; set; }

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// UnsetValue entries from unresolved bindings are dropped; any other non-bool throws
			// on Cast. With nothing left, AND gives true and OR gives false.
			var valueArray = values.Where(value => !Equals(value, DependencyProperty.UnsetValue)).Cast<bool>();

			return Type == ArithmeticTypeEnum.AND ? valueArray.All(boolean => boolean) : valueArray.Any(boolean => boolean);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}
