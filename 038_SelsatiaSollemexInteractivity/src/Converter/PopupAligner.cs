using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	/// <summary>
	///     Aligns a popup to a dropdown closed
	///     to its layout and parent
	///     true central align
	/// </summary>
	public class PopupAligner : IMultiValueConverter
	{
		/// <summary>
		/// The result is the horizontal offset that centres a narrower element inside its parent,
		/// for example (200 - 120) / 2 = 40.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length != 2)
			{
				throw new ArgumentException("The number of values differs from 2.", nameof(values));
			}

			/*
			 * if any value is DependencyProperty.UnsetValue than invoking the algorithm
			 * will produce an InvalidCastException, due throwing there is no use.
			 */
			if (values.Any(v => v == DependencyProperty.UnsetValue))
			{
				// Until both widths resolve, an offset of zero is returned.
				return 0d;
			}

			double parentWidth = (double)values[0];
			double limiterWidth = (double)values[1];

			return (parentWidth - limiterWidth) / 2;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
