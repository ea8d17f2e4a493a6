/*
 * Turns several bound booleans into Visible when all are true, or any is true if AllMustBeTrue is
 * false, and into InvisibleValue otherwise. ProvideValue returns this same instance, so XAML can
 * use it inline.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	/// <summary>
	///     Converts a list of booleans to Visibility
	/// </summary>
	public class MultipleBoolsToVisibilityConverter : MarkupExtension, IMultiValueConverter
	{
		public MultipleBoolsToVisibilityConverter()
		{
			InvisibleValue = Visibility.Collapsed;
			AllMustBeTrue = true;
		}

		public Visibility InvisibleValue { get; set; }

		public bool AllMustBeTrue { private get; set; }

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// UnsetValue entries are dropped, and any other value that is not a bool throws when
			// Cast enumerates it. If every value is unset, All reports Visible and Any reports
			// InvisibleValue.
			var booleans = values.Where(value => value != DependencyProperty.UnsetValue).Cast<bool>();
			if (AllMustBeTrue)
			{
				return booleans.All(boolean => boolean) ? Visibility.Visible : InvisibleValue;
			}

			return booleans.Any(boolean => boolean) ? Visibility.Visible : InvisibleValue;
		}


		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}
