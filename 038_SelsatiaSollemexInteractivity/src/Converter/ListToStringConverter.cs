/*
 * Joins a sequence of strings into one string with CR LF between items, for example ["a", "b"]
 * gives "a\r\nb". A plain string passes through, and any other value, including null or an empty
 * sequence, gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	[ValueConversion(typeof(List<string>), typeof(string))]
	public class ListToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Binding to any target other than string throws InvalidOperationException instead of
			// returning a value.
			if (targetType != typeof(string))
				throw new InvalidOperationException("The target must be a String");

			var stringValue = value as string;

			if (stringValue != null)
			{
				return stringValue;
			}

			var collectionValue = value as IEnumerable<string>;

			var valueArray = collectionValue != null ? collectionValue.ToArray() : new string[0];

			return valueArray.Any() ? string.Join("\r\n", valueArray) : string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
