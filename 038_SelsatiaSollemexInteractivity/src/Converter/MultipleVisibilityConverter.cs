/*
 * Merges several Visibility values into Visible or InvisibleValue and can be declared inline in
 * XAML because ProvideValue returns the instance.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	public class MultipleVisibilityConverter : MarkupExtension, IMultiValueConverter
	{
		public MultipleVisibilityConverter()
		{
			// By default all values must be Visible, and the result otherwise is Collapsed.
			InvisibleValue = Visibility.Collapsed;
			this.AllMustBeVisible = true;
		}

		public Visibility InvisibleValue { get; set; }

		public bool AllMustBeVisible { private get; set; }

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// UnsetValue entries are dropped first. Example: Visible and Hidden give Collapsed in
			// the default mode, not Hidden. If every entry was dropped, the all mode gives Visible
			// and the any mode gives InvisibleValue.
			var visibilityValues = values
				.Where(value => !Equals(value, System.Windows.DependencyProperty.UnsetValue))
				.Cast<Visibility>();

			if (this.AllMustBeVisible)
			{
				return visibilityValues.All(visibilty => visibilty == Visibility.Visible) ? Visibility.Visible : InvisibleValue;
			}

			return visibilityValues.Any(visibility => visibility == Visibility.Visible) ? Visibility.Visible : InvisibleValue;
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
