/*
 * Looks up the bound string as an application resource key. If that key is not found, it tries the
 * parameter, then DefaultResourceName, then "SelsatiaIconTodo". ProvideValue returns this same
 * instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	public class StringToDrawingBrushConverter : MarkupExtension, IValueConverter
	{
		public string DefaultResourceName { get; set; }
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var resourceName = value as string;
			var defaultResourceName = parameter as string ?? DefaultResourceName ?? "SelsatiaIconTodo";

			if (resourceName != null)
			{
				// Returns null when neither resource is found.
				return Application.Current.TryFindResource(resourceName) ?? Application.Current.TryFindResource(defaultResourceName);
			}

			// A null or non-string value gets an empty DrawingBrush instead.
			return new DrawingBrush();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}
